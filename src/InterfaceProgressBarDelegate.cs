/// <summary>
/// Delegate template for (status bar -> value) transformation functions.
/// </summary>
public delegate object InterfaceProgressBarDelegate<T>(T t);
