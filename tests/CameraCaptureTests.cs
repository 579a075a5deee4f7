/*
 * xUnit tests that drive the camera demo through the stubbed engine, one click per frame, and
 * check what it prints. The constructor gives each test a fresh scene, the stub's two cameras, the
 * Linux platform, its own documents folder and captured console output. A click is a button's
 * first text line passed to PlayerLoop.Frame. Screen runs the clicks and returns the lines printed
 * by the frame that follows. Buttons and Parameter read that output and the camera's native
 * controls.
 */
using System;
using System.IO;
using System.Linq;
using Elnonia.CamCap;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CameraCaptureTests
{
	/// <summary>
	/// Taken once, when the class loads, so that a test which empties the device list can have it
	/// put back by the next constructor.
	/// </summary>
	static readonly WebCamDevice[] devices = WebCamTexture.devices;
	readonly CameraCaptureController controller;
	readonly StringWriter printed = new StringWriter();

	public CameraCaptureTests()
	{
		// Destroys every object the last test left alive, so frames send messages only to this
		// test's demo.
		SceneManager.LoadScene("Test");
		WebCamTexture.devices = devices;
		Application.platform = RuntimePlatform.LinuxPlayer;
		// Each test gets its own folder, so saved PNGs and the prefs file do not carry over
		// between tests.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		controller = Scene.Camera().controller;
		// Set after LoadScene, so its "LoadScene Test" line goes to the real console, not into
		// printed.
		Console.SetOut(printed);
		Console.SetError(printed);
	}

	// Runs a frame for each click, then one more, and gives what that last frame printed.
	string Screen(params string[] clicks)
	{
		foreach (string click in clicks)
		{
			PlayerLoop.Frame(1 / 60f, click);
		}
		// For example, with 500 characters already printed, Substring(500) holds only the last
		// frame's lines.
		int start = printed.ToString().Length;
		PlayerLoop.Frame(1 / 60f);
		return printed.ToString().Substring(start);
	}

	static string[] Buttons(string screen)
	{
		// A line reads "Button (x, y, w, h) turn T: text", so splitting at the first ": " leaves
		// the text; Trim drops the '\r' a Windows newline leaves.
		return screen.Split('\n').Where(line => line.StartsWith("Button")).Select(line => line.Split(": ", 2)[1].Trim()).ToArray();
	}

	/// <summary>
	/// Needs a started camera, since controller.WebCamTexture is null before Start Camera.
	/// </summary>
	string Parameter(string key) => NativeCamera.GetParameter(controller.WebCamTexture.deviceName, key);

	[Fact]
	public void BeginBacksOutOrStartsTheCameraWhereThereIsOne()
	{
		Assert.Equal(new[] { "Back", "Start Camera" }, Buttons(Screen()));
		Assert.Contains("This demo shows you how to use", Screen());
		// With no devices, StartCamera finds no match and reports false.
		WebCamTexture.devices = new WebCamDevice[0];
		Assert.Contains("Start Camera", Buttons(Screen("Start Camera")));
		Assert.Contains("Demo: Error starting camera.", printed.ToString());
		WebCamTexture.devices = devices;
		Assert.Contains("Take photo", Buttons(Screen("Start Camera")));
		Assert.True(controller.WebCamTexture.isPlaying);
		// A second demo is added, so the empty final frame shows that Back's scene change
		// destroyed both.
		Scene.Camera();
		Assert.Empty(Screen("Back"));
		Assert.Contains("LoadScene DemoLauncher", printed.ToString());
	}

	[Fact]
	public void PreviewDrawsTheTurnedCameraUnderItsControls()
	{
		string preview = Screen("Start Camera");
		// The back camera reports 90 degrees, and its texture keeps the requested 1280x720.
		Assert.Contains("DrawTextureWithTexCoords (0, 1920, 1080, -1920) turn 90: 1280x720", preview);
		Assert.Equal(new[] { "Torch:Off", "Flash:off", "Flip", "ISO:auto", "Exposure", "DProps", "MemD.", "Take photo" }, Buttons(preview));
	}

	[Fact]
	public void TorchTogglesAndFlashGoesRoundItsModes()
	{
		Assert.Contains("Torch:On", Buttons(Screen("Start Camera", "Torch:Off")));
		Assert.Equal("on", Parameter("torch"));
		Assert.Contains("Flash:on", Buttons(Screen("Flash:off")));
		Assert.Contains("Flash:auto", Buttons(Screen("Flash:on")));
		Assert.Contains("Flash:off", Buttons(Screen("Flash:auto")));
	}

	[Fact]
	public void FlipPlaysTheFrontCameraWithoutTorchOrFlash()
	{
		string front = Screen("Start Camera", "Flip");
		Assert.False(controller.IsCurrentBackFacing());
		Assert.True(controller.WebCamTexture.isPlaying);
		Assert.Contains("turn 270: 1280x720", front);
		Assert.Equal(new[] { "Flip", "ISO:auto", "Exposure", "DProps", "MemD.", "Take photo" }, Buttons(front));
	}

	[Fact]
	public void IsoListsItsValuesAndSetsTheChosenOne()
	{
		Assert.Equal(new[] { "auto", "100", "200", "400", "800", "Back" }, Buttons(Screen("Start Camera", "ISO:auto")));
		Assert.Contains("ISO:400", Buttons(Screen("400")));
		Assert.Equal("400", Parameter("iso"));
	}

	[Fact]
	public void ExposureSetsTheCompensationAndOnIosTakesIsoOffAuto()
	{
		Assert.Equal(new[] { "-2", "-1", "0", "1", "2", "Back" }, Buttons(Screen("Start Camera", "Exposure")));
		Screen("1");
		Assert.Equal("1", Parameter("exposure-compensation"));
		// On LinuxPlayer, ISO stays untouched; on IPhonePlayer, the same step also moves it to
		// 800.
		Assert.Equal("auto", Parameter("iso"));
		Application.platform = RuntimePlatform.IPhonePlayer;
		Screen("Exposure", "-2");
		Assert.Equal("-2", Parameter("exposure-compensation"));
		Assert.Equal("800", Parameter("iso"));
	}

	[Fact]
	public void PropertiesListEachControlWithItsValues()
	{
		string back = Screen("Start Camera", "Torch:Off", "DProps");
		Assert.Contains("torch = on | avail: off,on", back);
		Assert.Contains("exposure-compensation = 0 | avail: -2,-1,0,1,2", back);
		Assert.Contains("Take photo", Buttons(Screen("Back")));
		// The front camera has no flash keys, so both the value and its list read empty.
		Assert.Contains("flash-mode =  | not supported", Screen("Flip", "DProps"));
	}

	[Fact]
	public void MemoryListsTheTexturesAlive()
	{
		string memory = Screen("Start Camera", "MemD.");
		// The camera's texture is 1280 × 720 × 4 / 1024 = 3600 KB, printed as 3mb.
		string[] lines = { "NumTex : 2", "TexMem : 3mb", ": " + controller.WebCamTexture.name + " sz=3mb", "NumSmall=1" };
		Assert.All(lines, line => Assert.Contains(line + "\n", memory));
		Assert.Contains("Take photo", Buttons(Screen("Back")));
	}

	[Fact]
	public void PhotoIsHeldRetakenAndSavedAsTheCameraSawIt()
	{
		Assert.Equal(new[] { "Retake photo", "Use photo" }, Buttons(Screen("Start Camera", "Take photo")));
		Assert.False(controller.WebCamTexture.isPlaying);
		Assert.IsType<Texture2D>(controller.PreviewTexture);
		Assert.Contains("Take photo", Buttons(Screen("Retake photo")));
		Assert.True(controller.WebCamTexture.isPlaying);
		Screen("Take photo");
		Color[] seen = controller.WebCamTexture.GetPixels();
		Assert.Contains("Final Image", Screen("Use photo"));
		Assert.Null(controller.WebCamTexture);
		Assert.True(Documents.LoadTextureFromDocuments("savedimage.png", out Texture2D saved));
		Color[] pixels = saved.GetPixels();
		Assert.Equal(seen.Length, pixels.Length);
		// Only red and green are compared. The PNG keeps a byte per channel, about 0.004 of error,
		// and the row flip on writing is undone on reading.
		Assert.True(Enumerable.Range(0, seen.Length).All(i => Math.Abs(seen[i].r - pixels[i].r) + Math.Abs(seen[i].g - pixels[i].g) < 0.01f));
	}

	[Fact]
	public void FinalRestartsOrSavesToTheAlbumOrDocuments()
	{
		string begin = Screen("Start Camera", "Take photo", "Use photo", "Restart");
		Assert.Contains("DrawTexture (405, 438, 270, 270) turn 0: 1280x720", begin);
		Assert.Contains("Start Camera", Buttons(begin));
		Screen("Start Camera", "Take photo", "Use photo");
		Assert.Contains("Start Camera", Buttons(Screen("Save to Album")));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PhotoAlbum", "savedimage.png")));
		string documents = Path.Combine(Application.persistentDataPath, "savedimage.png");
		Screen("Start Camera", "Take photo", "Use photo");
		// Use photo has already written savedimage.png here, so it is removed to prove that Save
		// to Documents writes it again.
		File.Delete(documents);
		Assert.Contains("Start Camera", Buttons(Screen("Save to Documents")));
		Assert.True(File.Exists(documents));
	}

	[Fact]
	public void ResourceCheckerSizesEachTextureAliveAtFourBytesAPixel()
	{
		Texture2D small = new Texture2D(16, 16);
		Texture2D large = new Texture2D(1024, 512);
		UnityEngine.Object.Destroy(new Texture2D(64, 64));
		ResourceChecker.CheckResources();
		// 16 × 16 × 4 / 1024 = 1 KB and 1024 × 512 × 4 / 1024 = 2048 KB; the destroyed 64x64
		// texture has left the alive list.
		Assert.Equal(new[] { (small, 1), (large, 2048) }, ResourceChecker.ActiveTextures.Select(td => (td.texture as Texture2D, td.memSizeKB)));
	}
}
