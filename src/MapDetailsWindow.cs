/*
 * Shows the details for a map level, choosing a background texture from the level's scene name.
 * Showing and hiding each run two chained slide animations, each started from the previous one's
 * completion callback: the details panel then the level image on show, and the reverse on hide.
 * Accept and cancel colliders stay disabled through each chain and are re-enabled when it ends.
 * The window registers itself as the manager's visible window only after showing finishes, and
 * clears that at the start of hiding.
 */
using UnityEngine;
using System;

public class MapDetailsWindow : NotificationWindow 
{
	public System.Action<int> NoteClicked;
	
	public GameObject detailsGO;
	public GameObject levelImageGO;
	
	public Prop_InterfaceCard levelImageCard;
	
	public Material mapDetailsLevelMat;
	public Texture imageLotBlue;
	public Texture imageLotBrown;
	public Texture imageLotRed;
	public Texture imagePowerPlant;
	public Texture imageSewer;
	public Texture imageEgypt;
	
	public Vector3 detailsHidePos;
	public Vector3 detailsShowPos;
	
	public Vector3 levelImageHidePos;
	public Vector3 levelImageShowPos;
	
	private Transform detailsXForm;
	private Transform levelImageXForm;

	/// <summary>
	/// Caches the transforms and builds the level image card before running the base setup.
	/// </summary>
	private void Awake()
	{
		detailsXForm = detailsGO.transform;
		levelImageXForm = levelImageGO.transform;
		
		levelImageCard.CreateCard();
		
		base.Awake();
	}
	
	/// <summary>
	/// Disabling colliders here keeps the buttons inert until DetailsImageComplete runs at the end
	/// of the show animation.
	/// </summary>
	public void ShowWindow(LevelItem levelItem, string AcceptButton, string CancelButton)
    {
		SetupPages(levelItem.pages);
		SetupLevelBackground(levelItem.scene);
		
		acceptButton.collider.enabled = false;
		cancelButton.collider.enabled = false;
		
		base.ShowWindow(levelItem.title, levelItem.description, AcceptButton, CancelButton);
	}
	
	public override void Show()
	{
		_gameObject.SetActive(true);
		
		// propAnimator always holds the most recent step, and its completion callback starts the
		// next one.
		propAnimator = detailsXForm.MoveToLocal(detailsShowPos, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		propAnimator.animatorDidComplete = ShowDetailsImage;
	}
	
	private void ShowDetailsImage()
	{
		propAnimator = levelImageXForm.MoveToLocal(levelImageShowPos, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		propAnimator.animatorDidComplete = DetailsImageComplete;
	}
	
	private void DetailsImageComplete()
	{
		acceptButton.collider.enabled = true;
		cancelButton.collider.enabled = true;
		
		alertWindowManager.currentVisibleWindow = this;
	}
	
	public override void Hide()
	{
		alertWindowManager.currentVisibleWindow = null;
		
		acceptButton.collider.enabled = false;
		cancelButton.collider.enabled = false;
		
		propAnimator = levelImageXForm.MoveToLocal(levelImageHidePos, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		propAnimator.animatorDidComplete = HideDetails;
	}
	
	private void HideDetails()
	{
		propAnimator = detailsXForm.MoveToLocal(detailsHidePos, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		propAnimator.animatorDidComplete = HideDetailsComplete;
	}
	
	/// <summary>
	/// Colliders are re-enabled before HideWindow so the buttons respond the next time Show runs.
	/// </summary>
	private void HideDetailsComplete()
	{
		acceptButton.collider.enabled = true;
		cancelButton.collider.enabled = true;
		
		HideWindow();
	}
	
	private void SetupPages(int[] pages)
	{
	}
	
	private void SetupLevelBackground(string level)
	{
		// Unrecognised scene names leave the material's current texture unchanged.
		switch (level)
		{
			case "Level_0":
				mapDetailsLevelMat.mainTexture = imageLotBrown;
			break;
			
			case "Level_1":
				mapDetailsLevelMat.mainTexture = imagePowerPlant;
			break;
			
			case "Level_2":
				mapDetailsLevelMat.mainTexture = imageLotBlue;
			break;
			
			case "Level_3":
				mapDetailsLevelMat.mainTexture = imageEgypt;
			break;
			
			case "Level_4":
				mapDetailsLevelMat.mainTexture = imageLotRed;
			break;
			
			case "Level_5":
				mapDetailsLevelMat.mainTexture = imageSewer;
			break;
		}
	}
}
