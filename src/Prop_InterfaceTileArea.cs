/*
 * Lays out a grid of tiles and keeps only those overlapping ClipRect alive. Callers supply
 * delegates for the counts and for building a tile. ReloadTileArea recycles every visible tile,
 * recomputes the counts and calls UpdateTiles, which recycles tiles that left the rect and
 * requests each visible index not yet shown. Recycled tiles wait deactivated in a queue that a
 * requestTile handler can draw from with DequeueTile. UpdateTiles uses the scale captured by
 * ReloadTileArea, so a reload must come first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Prop_InterfaceTileArea : MonoBehaviour {
	
		public enum PopulateMode {
				SpecifyColumnCount,
				SpecifyRowCount,
				SpecifyBoth
		}

		public Func <Prop_InterfaceTileArea, int> requestTileCount;
		public Func <Prop_InterfaceTileArea, int> requestColumnCount;
		public Func <Prop_InterfaceTileArea, int> requestRowCount;
		/// <summary>
		/// Called with the area, tile index, column and row, in that order; a null result skips
		/// that cell for this pass.
		/// </summary>
		public Func <Prop_InterfaceTileArea, int, int, int, Prop_InterfaceTile> requestTile;

		[SerializeField]	
		protected int _tileCount;
	
		[SerializeField]	
		protected int _rowCount;
	
		[SerializeField]	
		protected int _columnCount;
	
		[SerializeField]	
		protected PopulateMode _populateMode;
	
		[SerializeField]	
		protected Rect _clipRect = new Rect(0, 0, 100, 100);
		public Rect ClipRect {
				get { return _clipRect; }
				set { _clipRect = value; }				
		}
	
		[SerializeField]
		protected Vector2 _tileSize = new Vector2(100, 100);
		public Vector2 TileSize {
				get { return _tileSize; }
				set { _tileSize = new Vector2(Mathf.Max(value.x, 1f), Mathf.Max(value.y, 1f)); }
		}
	
		public int TileCount {
				get { return _tileCount; }
		}
	
		public int RowCount {
				get { return _rowCount; }
		}
	
		public int ColumnCount {
				get { return _columnCount; }
		}
	
		public PopulateMode Mode {
				get { return _populateMode; }
				set { _populateMode = value; }
		}

		[SerializeField]		
		protected List <Prop_InterfaceTile> _visibleTiles = new List <Prop_InterfaceTile> ();
	
		[SerializeField]
		protected List <Prop_InterfaceTile> _queuedTiles = new List <Prop_InterfaceTile> ();
	
		/// <summary>
		/// World scale captured at reload; world tile spacing is TileSize times this.
		/// </summary>
		protected Vector3 _scale;
	
		public Vector2 TileArea {
				get { return new Vector2(_columnCount * _tileSize.x, _rowCount * _tileSize.y); }
		}
	
		public void ReloadTileArea ()
		{
				_scale = transform.lossyScale;
		
				// Iterates backwards because QueueTile removes each tile from _visibleTiles.
				for (int i = _visibleTiles.Count - 1; i >= 0; i--) {
						QueueTile(_visibleTiles [i]);
				}
		
				_tileCount = 0;
				_rowCount = 0;
				_columnCount = 0;
		
				// A missing delegate leaves the counts at zero, so no tiles are placed.
				if (requestTileCount == null) {
						return;
				}
		
				_tileCount = requestTileCount(this);
		
				if (_populateMode == PopulateMode.SpecifyColumnCount) {
						if (requestColumnCount == null) {
								return;
						}
						_columnCount = requestColumnCount(this);
						// Rounded up so a partial last row counts: 10 tiles in 3 columns give 4
						// rows.
						_rowCount = Mathf.CeilToInt(_tileCount / (float)_columnCount);
				} else if (_populateMode == PopulateMode.SpecifyRowCount) {
						if (requestRowCount == null) {
								return;
						}
						_rowCount = requestRowCount(this);
						_columnCount = Mathf.CeilToInt(_tileCount / (float)_rowCount);
				} else {
						if (requestColumnCount == null || requestRowCount == null) {
								return;
						}
						_columnCount = requestColumnCount(this);
						_rowCount = requestRowCount(this);
				}
		
				// Update existing tiles
				UpdateTiles();
		}

		public void UpdateTiles ()
		{
				Vector2 scaledTileSize = new Vector2(_tileSize.x * _scale.x, _tileSize.y * _scale.y);
		
				// Exit tiles
				for (int j = _visibleTiles.Count - 1; j >= 0; j--) {
						Vector3 pos = _visibleTiles [j].transform.position;
						// As in placement, a tile hangs down from its position, which already
						// carries the scale, and any overlap with the rect keeps it visible.
						if (pos.y < _clipRect.yMin || pos.y - scaledTileSize.y > _clipRect.yMax || pos.x > _clipRect.xMax || pos.x + scaledTileSize.x < _clipRect.xMin) {
								QueueTile(_visibleTiles [j]);
						}
				}
		
				if (requestTile == null) {
						return;
				}
		
				Vector3 position = transform.position;
		
				// A row counts if any part overlaps the rect, with rows hanging down from the
				// area's position and columns running right; if none overlaps, start stays above
				// finish and nothing is placed.
				int startingRow = int.MaxValue;
				int finishedRow = int.MinValue;
				for (int i = 0; i < _rowCount; i++) {
						float positionTop = position.y - i * scaledTileSize.y;
						float positionBottom = positionTop - scaledTileSize.y;
						if (positionTop < _clipRect.yMin || positionBottom > _clipRect.yMax) {
								continue;
						}
						if (i < startingRow) {
								startingRow = i;
						}
						if (i > finishedRow) {
								finishedRow = i;
						}
				}
		
				int startingColumn = int.MaxValue;
				int finishedColumn = int.MinValue;
				for (int i = 0; i < _columnCount; i++) {
						float positionLeft = position.x + i * scaledTileSize.x;
						float positionRight = positionLeft + scaledTileSize.x;
						if (positionRight < _clipRect.xMin || positionLeft > _clipRect.xMax) {
								continue;
						}
						if (i < startingColumn) {
								startingColumn = i;
						}
						if (i > finishedColumn) {
								finishedColumn = i;
						}
				}
		
				// Update tile positions
				for (int i = startingRow; i <= finishedRow; i++) {
						for (int j = startingColumn; j <= finishedColumn; j++) {
								// Row-major: row 2, column 1 with 3 columns gives 7; indexes past
								// TileCount in a short last row are skipped.
								int index = i * _columnCount + j;
								if (index >= _tileCount) {
										continue;
								}
						
								if (!HasTile(index)) {
										Prop_InterfaceTile item = requestTile(this, index, j, i);
										if (item == null) {
												continue;
										}
										
										_visibleTiles.Add(item);
										item.transform.parent = transform;
										// The offset is unscaled because the parent's scale
										// supplies the world spacing.
										item.transform.localPosition = new Vector3(j * _tileSize.x , -i * _tileSize.y , 0);
										item.transform.localScale = Vector3.one;
										item.Index = index;
										item.Row = i;
										item.Column = j;
								}
						}
				}
		}
	
		// Returns a queued tile if one is available
		public Prop_InterfaceTile DequeueTile ()
		{
				// Oldest queued tile first, reactivated before return; null means the handler must
				// build a new tile.
				if (_queuedTiles.Count > 0) {
						Prop_InterfaceTile tile = _queuedTiles [0];
						_queuedTiles.RemoveAt(0);
						tile.gameObject.SetActive(true);
						return tile;
				}
				return null;
		}
	
		// Internal functions
		protected void QueueTile (Prop_InterfaceTile tile)
		{
				if (_visibleTiles.Contains(tile)) {
						_visibleTiles.Remove(tile);
				}
		
				if (!_queuedTiles.Contains(tile)) {
						_queuedTiles.Add(tile);
				}
		
				tile.transform.parent = null;
				tile.gameObject.SetActive(false);
		}
	
		protected bool HasTile (int index)
		{
				for (int i = 0; i < _visibleTiles.Count; i++) {
						if (_visibleTiles [i].Index == index) {
								return true;
						}
				}
				return false;
		}
}
