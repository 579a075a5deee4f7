/*
 * Drives ring GameObjects from live audio. Update samples 1024 spectrum bins each frame, while
 * sChange, repeated every 0.075 s, folds a few bins into the running band sums l1, l3, l4 and l5.
 * Update then eases each ring named Rotater, l3, l4 or l5 toward its band target times amplify.
 */
using UnityEngine;
using System;

[Serializable]
public class SpectrumAnalyzerSmoothed2 : MonoBehaviour {
	public virtual void Start() {
		ratio = Time.deltaTime;
		// sChange reads spectrum, which only Update fills, so the first call waits 0.5 s and later
		// calls come every 0.075 s.
		InvokeRepeating("sChange", 0.5f, 0.075f);
	}

	public virtual void Update() {
		ratio = Time.deltaTime;
		// Fills 1024 bins from channel 0, and the frequency rises with the index, so bin 3 lies
		// far below bin 49.
		spectrum = AudioListener.GetSpectrumData(1024, 0, FFTWindow.Hamming);
		for (int i = 0; i < hex.Length; i++) {
			string name = hex[i].name;
			if (name == "Rotater") {
				// The Lerp starts from the ring's own scale and uses deltaTime as its fraction, so
				// the ring eases toward its target over frames. Each ring's target adds the previous
				// ring's sum, so outer rings grow with all lower bands.
				hex[i].transform.localScale = new Vector3(Mathf.Lerp(hex[i].transform.localScale.x, l1 * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.y, l1 * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.z, l1 * amplify, ratio));
			} else if (name == "l3") {
				hex[i].transform.localScale = new Vector3(Mathf.Lerp(hex[i].transform.localScale.x, (l1 + l3) * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.y, (l1 + l3) * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.z, (l1 + l3) * amplify, ratio));
			} else if (name == "l4") {
				hex[i].transform.localScale = new Vector3(Mathf.Lerp(hex[i].transform.localScale.x, (l1 + l3 + l4) * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.y, (l1 + l3 + l4) * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.z, (l1 + l3 + l4) * amplify, ratio));
			} else if (name == "l5") {
				hex[i].transform.localScale = new Vector3(Mathf.Lerp(hex[i].transform.localScale.x, (l1 + l3 + l4 + l5) * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.y, (l1 + l3 + l4 + l5) * amplify, ratio), Mathf.Lerp(hex[i].transform.localScale.z, (l1 + l3 + l4 + l5) * amplify, ratio));
			}
		}
	}

	public virtual void ChangeScale(float channel) {
		newScale = channel;
		Debug.Log(channel);
	}

	public virtual void sChange() {
		// Each sum adds the one before it, so l5 holds the bins of all four bands.
		l1 = spectrum[3] + spectrum[2] + spectrum[4];
		l3 = spectrum[11] + spectrum[12] + spectrum[13] + l1;
		l4 = spectrum[22] + spectrum[23] + spectrum[24] + l3;
		l5 = spectrum[44] + spectrum[45] + spectrum[46] + spectrum[47] + spectrum[48] + spectrum[49] + l4;
	}

	public virtual void Main() {}
	public float newScale;
	public float ratio = 0;
	public float smoothScale;
	public GameObject[] hex;
	public float[] spectrum;
	public float l1 = 0;
	public float l3;
	public float l4;
	public float l5;
	/// <summary>
	/// Turns band sums into scale units; an l1 of 0.05 gives the Rotater ring a target scale of
	/// 0.5.
	/// </summary>
	public float amplify = 10.0f;
}
