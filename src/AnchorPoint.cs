/// <summary>
/// Nine anchor positions forming a 3x3 grid, listed row by row from TopLeft to BottomRight.
/// </summary>
public enum AnchorPoint
{
	TopLeft,
	TopMiddle,
	TopRight,
	MiddleLeft,
	MiddleMiddle,
	MiddleRight,
	BottomLeft,
	BottomMiddle,
	BottomRight
}
