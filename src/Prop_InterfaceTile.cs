/*
 * Holds the index, row and column that Prop_InterfaceTileArea assigns when placing a tile, which
 * it uses to find indexes already shown.
 */
using UnityEngine;
using System;

public class Prop_InterfaceTile : MonoBehaviour {
	
		[SerializeField]
		protected int _index;
	
		[SerializeField]		
		protected int _row;
		
		[SerializeField]
		protected int _column;

		public int Index {
				get { return _index; }
				set { _index = value; }		
		}
		
		public int Row {
				get { return _row; }
				set { _row = value; }		
		}
		
		public int Column {
				get { return _column; }
				set { _column = value; }		
		}
}
