// Does the engine's part: builds the scene, feeds it sound and runs its frames.
using System;
using System.Globalization;
using System.Linq;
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

	static int Main(string[] args)
	{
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
		Console.Error.WriteLine("usage: spectrum HZ [HZ ...]");
		return 2;
	}
}
