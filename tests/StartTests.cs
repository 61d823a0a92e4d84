/*
 * Drives the host's scene through HostRun command scripts and checks the printed screens, prefs
 * and object lines: the profile a first start writes, the build menu, a weapon picked with the
 * keyboard cursor, the drag that turns the player and the skin model, and the camera.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 1 and 6 through the host's scene: the start, the menus and the camera.
/// </summary>
public class StartTests
{
	[Fact]
	public void FirstStartWritesTheProfileAndASecondStartKeepsTheName()
	{
		// Both runs share one HostRun, so the second start reads the prefs the first one wrote.
		HostRun host = new HostRun();
		string first = host.Run("frames 10; screen; prefs");
		Assert.Contains("GUITexture MenuRoot", first);
		Assert.Contains("bFirstTime = 1", first);
		string name = Regex.Match(first, @"CharName = (User\d+)").Groups[1].Value;
		Assert.NotEmpty(name);

		string second = host.Run("frames 10; prefs");
		Assert.Contains("CharName = " + name, second);
	}

	[Fact]
	public void MenusZoomSpinAndTheKeyboardCursorWork()
	{
		HostRun host = new HostRun();
		string output = host.Run(
			"tap 45 435; screen; tap 600 100; screen; " +
			"tap 45 435; tap 125 435; key LeftArrow 12; key UpArrow 7; key Return; objects 2H(Clone); " +
			"tap 566 333; drag 400 300 600 300 10; objects Player; objects Model; " +
			"drag 765 325 765 325 200; objects Main Camera");
		// Index 0 holds what printed before the first screen, so screens[1] and screens[2] are the
		// two screens.
		string[] screens = output.Split("> screen");
		Assert.Contains("GUITexture BuildMenu", screens[1]);
		Assert.DoesNotContain("GUITexture BuildMenu", screens[2]);
		Assert.Contains("Main Camera (0.0, 1.2, -3.0)", output);
		Assert.Matches(@"\nPlayer \S+ \S+ \S+ screen .* rot \(0\.0, 260\.0, 0\.0\)", output);
		Assert.Contains("\n2H(Clone) ", output);
		// The skin strip's model spins with the drag.
		Assert.DoesNotContain("SkinPreview(Clone)/Model (0.0, 0.0, 2.0) rot (0.0, 0.0, 0.0)", output);
		Assert.Contains("SkinPreview(Clone)/Model ", output);
	}
}
