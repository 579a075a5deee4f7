/*
 * Steps a spectrum analyzer through simulated 60 fps frames and checks its band levels and ring
 * scales; tests in this assembly run one at a time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SpectrumTests
{
	[Fact]
	public void ToneRaisesOnlyItsBandAndRingAfterHalfASecond()
	{
		SpectrumAnalyzerSmoothed2 analyzer = Scene.Spectrum(1090);
		// 29 frames of 1/60 s come to about 0.48 s, and by then l5 must still be exactly zero.
		for (int frame = 0; frame < 29; frame++)
		{
			PlayerLoop.Frame(1 / 60f);
		}
		Assert.Equal(0, analyzer.l5);
		// 31 more frames bring the total to 60, one simulated second.
		for (int frame = 0; frame < 31; frame++)
		{
			PlayerLoop.Frame(1 / 60f);
		}
		Assert.True(analyzer.l4 < 0.01f, $"l4 {analyzer.l4}");
		Assert.True(analyzer.l5 > 0.3f, $"l5 {analyzer.l5}");
		Assert.True(analyzer.hex[2].transform.localScale.x < 1);
		Assert.True(analyzer.hex[3].transform.localScale.y > 2, $"l5 ring {analyzer.hex[3].transform.localScale.y}");
	}
}
