/*
 * Boots a GameHost with a log writer and a fresh prefs file, steps it by frames or by seconds, and
 * checks which scene is loaded and what was logged. The Android tests flip GooglePlayDownloader's
 * static switches before the host starts. They undo them in finally, because the same statics are
 * seen by every later test. The last test uses the host only so that Prop_SaveSystem runs against
 * new prefs and checks a save, its load, and a missing key.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	/// <summary>
	/// A new GUID in the name gives each host a prefs path that no earlier test or run has written
	/// to.
	/// </summary>
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	[Fact]
	public void BootLoadsSplashThenIntro()
	{
		StringWriter log = new StringWriter();
		GameHost host = new GameHost(log, FreshPrefs());
		host.Start();
		host.Frames(3);
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.Contains("Loaded scene Boot", log.ToString());
		Assert.Contains("Loaded scene Splash", log.ToString());
	}

	[Fact]
	public void OnAndroidTheLoaderWaitsForTheMainFileThenLoadsSplash()
	{
		string folder = Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid());
		Directory.CreateDirectory(folder);
		// FetchCount is zeroed here so that the count checked after boot covers only this host.
		GooglePlayDownloader.Android = true;
		GooglePlayDownloader.ObbFolder = folder;
		GooglePlayDownloader.FetchCount = 0;
		try
		{
			GameHost host = new GameHost(new StringWriter(), FreshPrefs());
			host.Start();
			// With no main file in the folder yet, a second of waiting must leave the game on Boot
			// after exactly one fetch.
			host.Wait(1f);
			Assert.Equal(1, GooglePlayDownloader.FetchCount);
			Assert.Equal("Boot", Application.loadedLevelName);

			// GetMainOBBPath can give null while the file is absent, so the write falls back to
			// the folder plus MainFileName.
			File.WriteAllText(GooglePlayDownloader.GetMainOBBPath(folder) ?? Path.Combine(folder, GooglePlayDownloader.MainFileName), "obb");
			host.Wait(0.5f);
			Assert.Equal("Intro", Application.loadedLevelName);
		}
		finally { GooglePlayDownloader.Android = false; GooglePlayDownloader.ObbFolder = null; }
	}

	[Fact]
	public void OnAndroidWithoutExternalStorageTheErrorAlertShows()
	{
		GooglePlayDownloader.Android = true;
		// A null folder is the case with no external storage, which should raise the alert and
		// keep Boot loaded.
		GooglePlayDownloader.ObbFolder = null;
		try
		{
			GameHost host = new GameHost(new StringWriter(), FreshPrefs());
			host.Start();
			host.Frames(2);
			Assert.True(EtceteraAndroid.AlertShowing);
			Assert.Equal("External storage is not available!", EtceteraAndroid.AlertMessage);
			Assert.Equal("Boot", Application.loadedLevelName);
		}
		finally { GooglePlayDownloader.Android = false; }
	}

	[Fact]
	public void SaveSystemRoundTripsAndAnswersAMissingKey()
	{
		// The host is only constructed, never started; the save calls below need no frames.
		new GameHost(new StringWriter(), FreshPrefs());
		EquippedInventoryData saved = new EquippedInventoryData { weapon = "Fists", chest = "Tee" };
		Assert.True(Prop_SaveSystem.saveData(saved, "Equipped"));
		EquippedInventoryData loaded;
		Assert.True(Prop_SaveSystem.loadData(out loaded, "Equipped"));
		Assert.Equal("Fists", loaded.weapon);
		Assert.Equal("Tee", loaded.chest);
		// A key that was never saved gives false, yet the out value is still a non-null object.
		Assert.False(Prop_SaveSystem.loadData(out loaded, "Nothing"));
		Assert.NotNull(loaded);
	}
}
