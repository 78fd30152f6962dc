/*
 * Fills in and opens the alert dialog. It stops running animations, sets the title and optional
 * body text, and shows only the buttons whose labels are non-empty. When exactly one label is
 * empty, the remaining button is moved sideways before the base ShowWindow runs.
 */
using UnityEngine;

public class AlertWindow : NotificationWindow
{
	public AlertWindow()
	{
	}
	public override void ShowWindow (string Title, string Content, string AcceptButton, string CancelButton) {
		CancelButtonString = CancelButton;
		AcceptButtonString = AcceptButton;
		alertWindowManager.StopAnimations();
		
		title.Text = Title;
		
		if (content != null) {
			content.Text = Content;
		}
		
		if (acceptButton != null) {
			// Every call first puts both buttons back at their default positions, because an
			// earlier single-button call may have shifted one of them.
			acceptButton.gameObject.transform.localPosition = acceptButtonDefaultPos;
			acceptButton.gameObject.SetActive(!string.IsNullOrEmpty(AcceptButton));
			
			if (acceptButton.gameObject.activeSelf)
				acceptButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().Text = AcceptButton;
		}
		
		if (cancelButton != null) {
			cancelButton.gameObject.transform.localPosition = cancelButtonDefaultPos;
			cancelButton.gameObject.SetActive(!string.IsNullOrEmpty(CancelButton));
			
			if (cancelButton.gameObject.activeSelf)
				cancelButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().Text = CancelButton;
		}
		
		
		// Example: ShowAlert(..., "OK", string.Empty, ...) leaves only the accept button, which
		// moves to x 146.5 and keeps its y and z.
		if (AcceptButton != string.Empty && CancelButton == string.Empty)
		{
			acceptButton.gameObject.transform.localPosition = new Vector3(146.5f, acceptButton.gameObject.transform.localPosition.y, acceptButton.gameObject.transform.localPosition.z);
		}
		else if (AcceptButton == string.Empty && CancelButton != string.Empty)
		{
			cancelButton.gameObject.transform.localPosition = new Vector3(146.5f, cancelButton.gameObject.transform.localPosition.y, cancelButton.gameObject.transform.localPosition.z);
		}
		ShowWindow();
	}
}
