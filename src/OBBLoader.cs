/*
 * On Android, makes sure the game's expansion file is present before opening the Splash scene;
 * other platforms open it directly. Download starts a fetch when the main file is missing.
 * LoadLevel polls every quarter second until its path appears, then loads it through WWW and
 * either changes scene or shows the error.
 */
using System.Collections;
using UnityEngine;

public class OBBLoader : MonoBehaviour {

	string expPath;
	bool alreadyLogged = false;
	bool downloadStarted = false;
	
	string nextScene = "Splash";

    public void StartProcess(){
        // WaitForSeconds uses scaled time, so resetting the scale keeps LoadLevel's polling from
        // stalling.
        Time.timeScale = 1f;
		
		// If we're not running on an android device, there's no need to download the OBB file.

		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			Application.LoadLevel( nextScene );
		}
		else
		{
            Download();
		}

	}

	private void Download()
	{
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		if (expPath == null)
		{
			EtceteraAndroid.showAlert("Error", "External storage is not available!", "Ok");
			return;
		}
		
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
		
		if (!alreadyLogged)
		{
			alreadyLogged = true;
			if (mainPath != null)
			{
				StartCoroutine( "LoadLevel" );
			}
		}
		
		if (mainPath == null)
		{               
			GooglePlayDownloader.FetchOBB();
			StartCoroutine( "LoadLevel" );
		}
	}

	private IEnumerator LoadLevel()
	{
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		
		while (mainPath == null)
		{
			yield return new WaitForSeconds(0.25f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		}
		
		if (downloadStarted == false)
		{
			// Only the first coroutine to find the file loads it.
			downloadStarted = true;
			string uri = "file://" + mainPath;
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;

			if (www.error != null){
				EtceteraAndroid.showAlert("Error", "Network Error: "+ www.error, "Ok");
			}
			else
			{
				Application.LoadLevel( nextScene );
			}
		}
	}
}
