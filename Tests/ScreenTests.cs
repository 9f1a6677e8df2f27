/*
 * Covers the instructions text and its touch scrolling, the camera's orbit, zoom and clamps by
 * keys, wheel, right drag and touch, the About letters' hover animation, and the analytics log
 * with its session count.
 */
using System.IO;
using UnityEngine;
using Xunit;

// the instructions, the camera, the letters and the analytics log
public class ScreenTests : Game
{
	static string Instructions(string ending)
	{
		string[] keys = { "Instructions1", "Instructions2", "Instructions3", "Instructions4", ending };
		// The four shared paragraphs and the ending are joined with blank lines. The ending key
		// differs between desktop (5D) and mobile (5M).
		return string.Join("\n\n", System.Array.ConvertAll(keys, LanguageManager.GetText));
	}

	[Fact]
	public void InstructionsShowTheTranslatedTextWithTheDesktopEnding()
	{
		Start();
		Do("wait 5");
		Click("Button", "Instructions");
		Assert.StartsWith("The goal is", Instructions("Instructions5D"));
		Assert.NotNull(Drawn("Label", Instructions("Instructions5D")));
	}

	[Fact]
	public void OnMobileInstructionsEndWithTouchAndScrollByTouch()
	{
		Application.platform = RuntimePlatform.Android;
		Start();
		Do("wait 5");
		Click("Button", "Instructions");
		Control text = Drawn("Label", Instructions("Instructions5M"));
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, 10) } };
		Do("wait 0.1");
		// A 10-pixel touch drag moves the label by 10*6 = 60 pixels. A drag of -3000 is clamped
		// back to the starting y.
		Assert.Equal(text.rect.y - 10 * 6, Drawn("Label", Instructions("Instructions5M")).rect.y);
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, -3000) } };
		Do("wait 0.1");
		Assert.Equal(text.rect.y, Drawn("Label", Instructions("Instructions5M")).rect.y);
	}

	// a key held for some frames, the trial's 5 s being short
	static void Hold(string key, int frames)
	{
		// Runs frames directly, without the host's 0.25 s per command, and presses the key again
		// in each frame.
		for (int i = 0; i < frames; i++) {
			Input.Press(key);
			Engine.Frame();
		}
	}

	[Fact]
	public void CameraOrbitsZoomsAndClampsByKeysWheelAndRightDrag()
	{
		Start();
		Do("wait 5");
		Transform cam = GameObject.Find("Main Camera").transform;
		Do("key up");
		// One "key up" command raises the pitch from 60 to 61.
		Assert.Equal(61, cam.eulerAngles.x, 2);
		Hold("up", 40);
		// Forty frames of "up" stop at the 90-degree clamp. One frame each of left and down then
		// gives x 1 and y 89.
		Assert.Equal(90, CameraControl.y);
		Hold("left", 1);
		Hold("down", 1);
		Assert.Equal(new[] { 1f, 89f }, new[] { CameraControl.x, CameraControl.y });
		Hold("a", 40);
		// Holding "a" zooms out to the 70 limit, one wheel notch brings the distance to 52.5, and
		// holding "z" zooms in to the 15 minimum.
		Assert.Equal(70, cam.position.magnitude(), 2);
		Do("scroll 0 1");
		Assert.Equal(52.5f, cam.position.magnitude(), 2);
		Hold("z", 40);
		Assert.Equal(15, cam.position.magnitude(), 2);
		Do("key c");
		Assert.Equal(new Vector3(0, 60, 0).ToString(), cam.position.ToString());
		// A right-button drag with mouse X 2 and Y -1 moves x from 1 to -2. The pitch stays at 89
		// and the zoom steps stay at 15.
		Input.mouseButtons[1] = true;
		Input.axes["Mouse X"] = 2;
		Input.axes["Mouse Y"] = -1;
		Engine.Frame();
		Input.mouseButtons[1] = false;
		Input.axes.Clear();
		Assert.Equal(new[] { -2f, 89f }, new[] { CameraControl.x, CameraControl.y });
		Assert.Equal(15, CameraControl.steps);
		// Centring on a 20 by 30 rectangle sets the maximum distance to 45, so zooming out
		// afterwards stops at 45.
		GameObject.Find("Main Camera").GetComponent<CameraControl>().CenterCameraTo(new Rect(0, 0, 20, 30));
		Assert.Equal(45, CameraControl.MaxDist);
		Hold("a", 1);
		Assert.Equal(45, cam.position.magnitude(), 2);
	}

	[Fact]
	public void OnMobileOneFingerOrbitsAndTwoPinch()
	{
		Application.platform = RuntimePlatform.Android;
		Start();
		Do("wait 5");
		Transform cam = GameObject.Find("Main Camera").transform;
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, 5) } };
		Engine.Frame();
		// A one-finger drag of (10, 5) from the start angles 0 and 60 gives x 2 and y 59.
		Assert.Equal(new[] { 2f, 59f }, new[] { CameraControl.x, CameraControl.y });
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 100) }, new Touch { phase = TouchPhase.Moved, position = new Vector2(200, 100) } };
		Engine.Frame();
		// The two fingers first stand 100 apart and then 200 apart, and this spread zooms the
		// camera to a distance of 30.
		Input.touches[1].position = new Vector2(300, 100);
		Engine.Frame();
		Input.touches = new Touch[0];
		Assert.Equal(30, cam.position.magnitude(), 2);
	}

	[Fact]
	public void ALetterLightsAndTurnsOnceUnderTheMouseAndFadesBack()
	{
		Start();
		Do("wait 5");
		Click("Button", "About");
		GameObject letter = GameObject.Find("LetterD");
		Color red = letter.GetComponent<MeshRenderer>().material.color;
		Do("hover LetterD");
		// Hovering turns the letter 32 degrees within 0.25 s and lightens it. After 2 s it is
		// fully white; after leaving and 3 s it is back at 0 degrees and its first red.
		Assert.Equal(32, letter.transform.eulerAngles.y, 1);
		Assert.True(letter.GetComponent<MeshRenderer>().material.color.g > 0.5f);
		Do("wait 2");
		Assert.True(letter.GetComponent<MeshRenderer>().material.color == Color.white);
		Do("leave LetterD");
		Do("wait 3");
		Assert.Equal(0, letter.transform.eulerAngles.y, 1);
		Assert.True(letter.GetComponent<MeshRenderer>().material.color == red);
	}

	[Fact]
	public void AnalyticsLogsStartDeviceScenesAndQuitAndCountsGameSessions()
	{
		Start();
		Do("wait 5");
		int sessions = Analytiks.totalsessions;
		Click("Button", "About");
		Click("Button", "Game");
		Do("quit");
		Assert.Equal(Path.Combine(folder, "Library/Application Support/quabeTix Games/Domino/Logs"), Analytiks.logspath);
		string log = File.ReadAllText(Directory.GetFiles(Analytiks.logspath)[0]);
		foreach (string line in new[] { "Start Game", "Device LinuxPlayer 1280x720", "Load Scene", "Quit Game" }) Assert.Contains("\t" + line, log);
		// Splitting on "Load Scene" gives one more piece than there are matches, so this asserts
		// exactly three scene loads.
		Assert.Equal(3, log.Split("Load Scene").Length - 1);
		Assert.Equal(sessions + 1, Analytiks.totalsessions);
	}
}

static class VectorLength
{
	/// <summary>
	/// Length of the vector, computed in double and cast to float; (0, 60, 0) gives 60.
	/// </summary>
	public static float magnitude(this Vector3 v) { return (float)System.Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z); }
}
