/*
 * Shows one stat as three numbers: stat points, item points and their total. Each number is
 * clamped into its range as it is set. Setting the stat or item value recomputes the total and
 * shrinks the label bar by the width of the total text.
 */
using UnityEngine;

public class StatsGroup : MonoBehaviour {
	public Prop_InterfaceTextRotation totalPoints;
	public Prop_InterfaceTextRotation statPoints;
	public Prop_InterfaceTextRotation itemPoints;
	public Prop_InterfaceNineSliceSprite labelBar;
	/// <summary>
	/// Caps: a total up to 9999, and up to 999 each for stat and item points. Lower values are
	/// clamped at 0.
	/// </summary>
	private int _maxTotalPoints = 9999;
	private int _maxStatPoints = 999;
	private int _maxItemPoints = 999;
	
	private int _totalPoints;
	private int _statPoints;
	private int _itemPoints;

	public Prop_InterfaceNineSliceRotationButton addPointsButton;

	public int TotalPoints {
		get{return _totalPoints;}
		set{ 
			_totalPoints = Mathf.Clamp(value, 0, _maxTotalPoints);
			totalPoints.Text = _totalPoints.ToString();
		}
	}

	public int StatPoints {
		get{return _statPoints;}
		set{ 			
			_statPoints = Mathf.Clamp(value, 0, _maxStatPoints);
			statPoints.Text = _statPoints.ToString();
			UpdateTotalPoints();
		}
	}

	public int ItemPoints {
		get{return _itemPoints;}
		set{ 
			_itemPoints = Mathf.Clamp(value, 0, _maxItemPoints);
			itemPoints.Text = _itemPoints.ToString();
			UpdateTotalPoints();
		}
	}

	public float maxLineWidth;

	void Awake()
	{
		// The bar's full width is taken on Awake, before any resize, and later widths are measured
		// from it.
		maxLineWidth = labelBar.Size.x;
	}

	public void ShowAddButton(bool active) 
	{
		Prop_InterfaceTextRotation label = addPointsButton.gameObject.GetComponentInChildren<Prop_InterfaceTextRotation>();
		if(!active) {
			// Disabling the collider stops taps, not just drawing. The button and its label
			// renderers are hidden together.
			addPointsButton.collider.enabled = false;
			addPointsButton.renderer.enabled = false;
			label.renderer.enabled = false;
		}else {
			addPointsButton.collider.enabled = true;
			addPointsButton.renderer.enabled = true;
			label.renderer.enabled = true;
		}
	}

	void UpdateTotalPoints() {
		// The total is recomputed from both parts each time, so 999 stat points plus 999 item
		// points gives 1998, within the cap.
		TotalPoints = StatPoints + ItemPoints;
		if(labelBar != null) {
			// The bar's width is its full width minus the width of the total text.
			float lineWidth = maxLineWidth - totalPoints.maxLineWidth;
			labelBar.Size = new Vector2(lineWidth, labelBar.size.y);
			labelBar.UpdateMesh();
		}
	}
}
