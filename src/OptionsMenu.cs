/*
 * Switches the options menu between two screens, DORTEDEX and Thruster, each made of a tab button
 * and a container, by fading material colours. Start records an opaque and a transparent colour
 * for each container, keyed by GameObject name, then fades out and deactivates every screen but
 * DORTEDEX. ShowDORTEDEX and ShowThruster set currentContainer and currentButton, which the View
 * coroutine then reads to fade the other screen out, deactivate it after the fade, and fade the
 * chosen screen in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prop_Animation;


[System.Serializable]
public class ProfileSaveData
{
	public string name;
}

public class OptionsMenu : MonoBehaviour 
{
	public Prop_InterfaceButton dortedexButton;
	
	public Prop_InterfaceButton thrusterButton;
	
	public GameObject DORTEDEXContainer;
	public GameObject ThrusterContainer;

	public GameObject currentContainer;
	public Prop_InterfaceButton currentButton;
	
	/// <summary>
	/// Keyed by container GameObject name and filled only by SetupFader, so two containers sharing
	/// a name would make Add throw.
	/// </summary>
	private Dictionary<string, Color> onScreenColor = new Dictionary<string, Color>();
	private Dictionary<string, Color> offScreenColor = new Dictionary<string, Color>();

	private IEnumerator Start() 
	{
		yield return new WaitForEndOfFrame();

		// Clearing first keeps the Add calls in SetupFader from throwing on keys that are already
		// present.
		onScreenColor.Clear();
		offScreenColor.Clear();
		
		SetupFader(DORTEDEXContainer, new Color(0.5f, 0.5f, 0.5f, 1f));
		SetupFader(ThrusterContainer, new Color(0.5f, 0.5f, 0.5f, 1f));
		
		HideAllExcept(OptionsScreen.DORTEDEX);
		
		// This 0.5 second wait matches the 0.5 second fade, so the other containers are
		// deactivated only once they are fully transparent.
		yield return new WaitForSeconds(0.5f);
		
		DisableAllExcept(OptionsScreen.DORTEDEX);
	}
	
	private void OnEnable()
	{
		
	}

	private void SetupFader(GameObject go, Color color)
	{
		onScreenColor.Add(go.name, color);
		
		// Color is a struct, so this changes only the local copy; for (0.5, 0.5, 0.5, 1) the
		// stored on-screen colour keeps alpha 1 and the off-screen one gets (0.5, 0.5, 0.5, 0).
		color.a = 0f;
		
		offScreenColor.Add(go.name, color);
	}

	/// <summary>
	/// Each other screen's tab button dims to half alpha, and its container fades out only if it is
	/// active.
	/// </summary>
	public void HideAllExcept(OptionsScreen screen)
	{
		if(screen != OptionsScreen.DORTEDEX)
		{
			HideDORTEDEX();
		}
		if(screen != OptionsScreen.Thruster)
		{
			HideThruster();
		}
	}

	public void DisableAllExcept(OptionsScreen screen)
	{
		if(screen != OptionsScreen.DORTEDEX)
		{
			DisableDORTEDEX();
		}
		if(screen != OptionsScreen.Thruster)
		{
			DisableThruster();
		}
	}
	
	public void GotoDORTEDEX()
	{
		ShowDORTEDEX();
	}

	public void GotoThruster()
	{
		ShowThruster();
	}
	
	private void HideDORTEDEX()
	{
		dortedexButton.gameObject.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.5f);
		
		if(DORTEDEXContainer.activeSelf)
		{
			DORTEDEXContainer.RecursiveMaterialColorTo(offScreenColor[DORTEDEXContainer.name], 0.5f);
		}
	}
	
	private void HideThruster()
	{
		thrusterButton.gameObject.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.5f);
		
		if(ThrusterContainer.activeSelf)
		{
			ThrusterContainer.RecursiveMaterialColorTo(offScreenColor[ThrusterContainer.name], 0.5f);
		}
	}

	private void DisableDORTEDEX()
	{
		DORTEDEXContainer.SetActive(false);
	}

	private void DisableThruster()
	{
		ThrusterContainer.SetActive(false);
	}

	public void ShowDORTEDEX()
	{
		// View was started through the string overload, so it must be stopped by the same name;
		// this cancels a transition still in progress before the new one starts.
		StopCoroutine("View");
		
		currentContainer = DORTEDEXContainer;
		currentButton = dortedexButton;
		
		// The string overload passes the screen as View's single argument.
		StartCoroutine("View", OptionsScreen.DORTEDEX);
	}

	public void ShowThruster()
	{
		StopCoroutine("View");
		
		currentContainer = ThrusterContainer;
		currentButton = thrusterButton;
		
		StartCoroutine("View", OptionsScreen.Thruster);
	}

	private IEnumerator View(OptionsScreen screen)
	{
		yield return new WaitForEndOfFrame();

		HideAllExcept(screen);

		yield return new WaitForSeconds(0.5f);

		// DisableAllExcept skips the chosen screen, so only the other container is deactivated
		// here.
		DisableAllExcept(screen);
		
		// The chosen container may have been deactivated by an earlier switch, so it is activated
		// again before fading in to opaque grey.
		currentContainer.SetActive(true);
		
		currentButton.gameObject.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 1f), 0.5f);
		
		currentContainer.gameObject.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 1f), 0.5f);
	}

	/// <summary>
	/// This and each following link method log an analytics event first and then open an external
	/// address through Application.OpenURL.
	/// </summary>
	private void ThrusterYoutube()
	{
		PropAnalyticsManager.LogEvent("m_Thruster_Youtube_Launched");
		
		Application.OpenURL("http://www.youtube.com/user/ExampleStudio");
	}
	
	private void ThrusterFacebook()
	{
		PropAnalyticsManager.LogEvent("m_Thruster_Facebook_Launched");
		
		Application.OpenURL("https://www.facebook.com/ExampleStudio");
	}
	
	private void ThrusterTwitter()
	{
		PropAnalyticsManager.LogEvent("m_Thruster_Twitter_Launched");
		
		Application.OpenURL("http://bit.ly/ExampleStudioTwitter");
	}
	
	private void ThrusterWebsite()
	{
		PropAnalyticsManager.LogEvent("m_Thruster_Website_Launched");
		
		
		Application.OpenURL("http://www.studio.example/games");
	}
	
	private void DORTEDEXWebsite()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_Website_Launched");
		
		Application.OpenURL("http://www.partner.example");
	}
	
	private void DORTEDEXCorp()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_Corporate_Launched");
		
		Application.OpenURL("http://corporate.partner.example");
	}
							
	private void DORTEDEXGlobal()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_Global_Launched");
		
		Application.OpenURL("http://www.partner.example/worldwide/");
	}
	
	private void DORTEDEXEmail()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_Email_Launched");
		
		Application.OpenURL("mailto:feedback@partner.example");
	}
	
	private void DORTEDEXApp()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_AppLink_Launched");
		
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.partnerapp");
	}
	
	private void DORTEDEXPrivacy()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_Privacy_Launched");
		
		Application.OpenURL("http://www.partner.example/help/generalfaq/privacy-policy");
	}
	
	private void DORTEDEXTerms()
	{
		PropAnalyticsManager.LogEvent("m_DORTEDEX_Terms_Launched");
		
		Application.OpenURL("http://www.partner.example/help/generalfaq/terms-and-conditions");
	}
}
