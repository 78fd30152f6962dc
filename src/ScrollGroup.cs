/*
 * Holds a list of inventory items, stacks them in a diagonal column, and fades each one according
 * to its vertical distance from the group's position. It also computes scroll offset and bounce
 * limits from the overall size. ListItems sets Size before calling UpdateRange, which derives
 * those limits from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollGroup : MonoBehaviour 
{
	public float startingHorizontalLocation;
	
	Transform _transform;
	
	public Vector3 localPosition
	{
		get
		{
			// The transform is fetched lazily, so the property works even before Start runs.
			if (_transform == null)
			{
				_transform = transform;
			}
			
			return _transform.localPosition;
		}
		set
		{
			if (_transform == null)
			{
				_transform = transform;
			}
			
			_transform.localPosition = value;
		}
	}

	[SerializeField] 
	protected Vector2 _size;
	
	[SerializeField]
	protected Vector2 _tileSize;
	
	[SerializeField]
	protected Vector2 _offset;
	
	[SerializeField]
	protected List<InventoryItem> _items = new List<InventoryItem>();
	
	protected int _currentVerticalScrollerID;
	
	public bool debug;

	public Vector2 Origin = Vector2.zero;
	
		
	public Vector2 _minBounce = Vector2.zero;
	public Vector2 _maxBounce = Vector2.zero;
		
	public Vector2 _minOffset = Vector2.zero;
	public Vector2 _maxOffset = Vector2.zero;
	
	
	public Vector2 Size
	{
		get { return _size; }
		set { _size =  value; }
	} 
	
	public Vector2 ItemSize
	{
		get { return _tileSize; }
		set { _tileSize =  value; }
	} 

	public List<InventoryItem> Items
	{
		get { return _items; }
		set { _items =  value; }
	} 
	
	public Vector2 Offset	
	{
		get { return _offset; }
		set { _offset =  value; }
	}
	
	public int CurrentVerticalScrollerID
	{
		get { return _currentVerticalScrollerID; }
		set { _currentVerticalScrollerID =  value; }
	}
	
	void Start()
	{
		// Records the group's x position when it starts.
		startingHorizontalLocation = localPosition.x;
	}
	
	public float Fade(float alpha, int previousID)
	{
		float result = 0;
		
		for (int i = 0; i < Items.Count; i++)
		{
			// Each item is faded with the plain alpha first, then overwritten by the
			// distance-based value below.
			Items[i].Fade(alpha);
			
			float offset = Mathf.Abs(localPosition.y / 2 + Items[i].transform.localPosition.y);
			// For example, with alpha 1, group y 0 and item y -150, offset is 150 and fade is 0.5.
			// Item.Fade clamps negative results to 0.
			float fade = alpha - offset / 300;
			
			if (i == previousID)
			{
				result = fade;
			}
			
			Items[i].Fade(fade);
		}
		
		// Returns the fade of the item at previousID, or 0 if that index matches no item.
		return result;
	}
	
	public void UpdateRange()
	{
		// Equals Size.x * (2 - count). For example, with 3 items and Size.x 200 this gives -200.
		// The y range is always zero.
		_minOffset = new Vector2(Size.x - Size.x * (Items.Count - 1), 0);
		_maxOffset = new Vector2(0, Size.y - Size.y);
			
		// Bounce limits extend one full Size beyond the offsets on each axis.
		_minBounce = new Vector2(_minOffset.x - Size.x, Size.y * -1);
		_maxBounce = new Vector2(Size.x, _maxOffset.y + Size.y);
	}
	
	public void ListItems()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			InventoryItem item = _items[i];
			// Each item is shifted left by a quarter tile and down by a full tile per index. For
			// example, tile (100, 50) at i 2 gives (-50, -100).
			item.transform.localPosition = new Vector3(-i*ItemSize.x/4, -i*ItemSize.y, 0);
			Items[i].transform.localScale = Vector3.one;
		}
		
		// Size is twice the tile width, and twice the tile height per item. UpdateRange depends on
		// this value, so it must be set first.
		Size = new Vector2(ItemSize.x * 2, ItemSize.y * Items.Count * 2);
		
		UpdateRange();
	}
	
	
	public void Dismiss()
	{
		
	}

	public void BringFoward()
	{
		// Re-lays out every item and resets their scales, which undoes the scaling applied by
		// Fade.
		ListItems();
	}
}
