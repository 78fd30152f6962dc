/// <summary>
/// Alert window kinds; None is 0, the value any unset field of this type holds.
/// </summary>
public enum AlertWindowsTypes 
{ 
	None, 
	Alert,
	IAP,
	Input
}
