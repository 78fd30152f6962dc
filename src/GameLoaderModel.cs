/*
 * Picks a loader name, tutorial scene first, then the saved GameLevelInfo key, else the Level0
 * Fight1 default, loads it from Resources/LevelLoaders, and returns null if absent.
 */
using UnityEngine;

public class GameLoaderModel
{
	public static GameLoader GetGameLoader()
	{
		GameLoader myBuilder = null;
		string level = "GameLoader_Level0_Fight1";
		if( Application.loadedLevelName == "Tutorial" )
		{
			level = "GameLoader_Tutorial";
		}
		else if( PlayerPrefs.HasKey( "GameLevelInfo" ) )
		{
			level = PlayerPrefs.GetString( "GameLevelInfo" );
		}
		
		myBuilder = Resources.Load( "LevelLoaders/" + level, typeof( GameLoader ) ) as GameLoader;
		
		if( myBuilder != null )
		{
			return myBuilder;
		}
		return null;
	}
}
