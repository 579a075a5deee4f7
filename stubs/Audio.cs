// Stands in for the engine's audio listener: the host puts the sound it hears into output, and
// GetSpectrumData gives the spectrum of that sound at Time.time.
using System;

namespace UnityEngine
{
	public enum FFTWindow
	{
		Hamming
	}

	public static class AudioListener
	{
		public static float[] output = new float[0];
		public static int sampleRate = 48000;

		/// <summary>
		/// Takes 2 × numSamples samples from Time.time on, wrapping round the sound, weights them
		/// with the window and returns the magnitudes of the first numSamples bins of their FFT.
		/// </summary>
		public static float[] GetSpectrumData(int numSamples, int channel, FFTWindow window)
		{
			float[] spectrum = new float[numSamples];
			if (output.Length == 0)
			{
				return spectrum;
			}
			double[] samples = new double[2 * numSamples];
			long start = (long)(Time.time * sampleRate);
			for (int i = 0; i < samples.Length; i++)
			{
				samples[i] = output[(start + i) % output.Length];
			}
			new FftSharp.Windows.Hamming().ApplyInPlace(samples);
			double[] magnitudes = FftSharp.FFT.Magnitude(FftSharp.FFT.Forward(samples));
			for (int k = 0; k < numSamples; k++)
			{
				spectrum[k] = (float)magnitudes[k];
			}
			return spectrum;
		}
	}
}
