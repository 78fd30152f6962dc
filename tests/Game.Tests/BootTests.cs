using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootLoadsSplashThenIntro()
	{
		StringWriter log = new StringWriter();
		GameHost host = new GameHost(log, Path.GetTempFileName());
		host.Start();
		host.Frames(3);
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.Contains("Loaded scene Splash", log.ToString());
	}
}
