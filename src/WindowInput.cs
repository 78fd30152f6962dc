using UnityEngine;
using System;

/// <summary>
/// The text-input dialog shown by AlertWindowManager.ShowInput. The accept button hands the
/// entered text to WindowSuccess; the cancel button and the back key call WindowCanceled.
/// </summary>
public class WindowInput : NotificationWindow
{
	/// <summary>
	/// Delegate handed the entered text on accept. Hides the base Action, which takes no text.
	/// </summary>
	public new Action<string> WindowSuccess;

	/// <summary>
	/// Shows the text as it is entered; optional.
	/// </summary>
	public Prop_InterfaceTextRotation inputText;

	private string enteredText = string.Empty;

	#region ShowWindow(); SetText(); Success();

	/// <summary>
	/// Every showing starts with no text entered.
	/// </summary>
	public override void ShowWindow(string Title, string Content, string AcceptButton, string CancelButton)
	{
		SetText(string.Empty);
		base.ShowWindow(Title, Content, AcceptButton, CancelButton);
	}

	/// <summary>
	/// The keyboard's text: replaces the text entered so far.
	/// </summary>
	public void SetText(string text)
	{
		enteredText = text ?? string.Empty;
		if (inputText != null)
		{
			inputText.Text = enteredText;
		}
	}

	protected override void Success()
	{
		// As the base: the callback runs before the hide completes and clears it.
		Hide();
		if (WindowSuccess != null)
		{
			WindowSuccess(enteredText);
		}
	}

	protected override void OnDisable()
	{
		WindowSuccess = null;
		base.OnDisable();
	}

	#endregion
}
