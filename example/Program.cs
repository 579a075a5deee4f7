// Does the engine's part: builds the scene, feeds it sound or clicks and runs its frames.
using System;
using System.Globalization;
using System.Linq;
using Elnonia.CamCap;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Puts two seconds of sine tones of amplitude 0.5 into the listener and builds the analyzer
	/// with its four rings.
	/// </summary>
	public static SpectrumAnalyzerSmoothed2 Spectrum(params float[] hz)
	{
		AudioListener.output = new float[2 * AudioListener.sampleRate];
		for (int i = 0; i < AudioListener.output.Length; i++)
		{
			AudioListener.output[i] = hz.Sum(f => 0.5f * MathF.Sin(2 * MathF.PI * f * i / AudioListener.sampleRate));
		}
		SpectrumAnalyzerSmoothed2 analyzer = new GameObject("Analyzer").AddComponent<SpectrumAnalyzerSmoothed2>();
		analyzer.hex = new[] { "Rotater", "l3", "l4", "l5" }.Select(name => new GameObject(name)).ToArray();
		return analyzer;
	}

	/// <summary>
	/// Builds the camera screens, their controller set as a scene's inspector would.
	/// </summary>
	public static CameraCaptureOnGUIDemo Camera()
	{
		GameObject gameObject = new GameObject("CameraCapture");
		CameraCaptureOnGUIDemo demo = gameObject.AddComponent<CameraCaptureOnGUIDemo>();
		demo.controller = gameObject.AddComponent<CameraCaptureController>();
		demo.showMemoryDiag = true;
		return demo;
	}

	static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "camera")
		{
			Camera();
			string[] clicks = args.Skip(1).Append(null).Prepend(null).ToArray();
			for (int frame = 0; frame < clicks.Length; frame++)
			{
				Console.WriteLine($"frame {frame}" + (clicks[frame] == null ? "" : $", click {clicks[frame]}"));
				PlayerLoop.Frame(1 / 60f, clicks[frame]);
			}
			Console.WriteLine("documents: " + Application.persistentDataPath);
			return 0;
		}
		float[] hz = args.Skip(1).Select(arg => float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		if (args.Length > 1 && args[0] == "spectrum" && !hz.Any(float.IsNaN))
		{
			SpectrumAnalyzerSmoothed2 analyzer = Spectrum(hz);
			for (int frame = 0; frame < 120; frame++)
			{
				PlayerLoop.Frame(1 / 60f);
			}
			Console.WriteLine($"l1 {analyzer.l1} l3 {analyzer.l3} l4 {analyzer.l4} l5 {analyzer.l5}");
			foreach (GameObject ring in analyzer.hex)
			{
				Vector3 scale = ring.transform.localScale;
				Console.WriteLine($"{ring.name} scale ({scale.x}, {scale.y}, {scale.z})");
			}
			return 0;
		}
		Console.Error.WriteLine("usage: spectrum HZ [HZ ...] | camera [LABEL ...]");
		return 2;
	}
}
