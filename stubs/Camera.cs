// Stands in for the phone's camera: WebCamTexture, which the engine drives, and NativeCamera, the
// phone's native camera controls and photo album, which the engine does not reach. The camera
// sees a scene whose colours are made from each pixel's place, blue where the front camera looks.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct WebCamDevice
	{
		public string name;
		public bool isFrontFacing;
	}

	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices =
		{
			new WebCamDevice { name = "Back Camera" },
			new WebCamDevice { name = "Front Camera", isFrontFacing = true }
		};

		readonly bool front;

		/// <summary>
		/// Opening a camera sets its native controls back to their defaults.
		/// </summary>
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
		{
			this.deviceName = deviceName;
			width = this.requestedWidth = requestedWidth;
			height = this.requestedHeight = requestedHeight;
			front = Array.Exists(devices, device => device.name == deviceName && device.isFrontFacing);
			NativeCamera.Open(deviceName, front);
		}

		public string deviceName { get; }
		public int requestedWidth { get; }
		public int requestedHeight { get; }
		public bool isPlaying { get; private set; }
		// As a phone held upright reports them.
		public int videoRotationAngle => front ? 270 : 90;
		public bool videoVerticallyMirrored => false;

		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;

		public Color[] GetPixels()
		{
			Color[] pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = new Color((float)(i % width) / width, (float)(i / width) / height, front ? 1 : 0, 1);
			}
			return pixels;
		}
	}

	public static class NativeCamera
	{
		static readonly Dictionary<string, Dictionary<string, string>> parameters = new Dictionary<string, Dictionary<string, string>>();

		internal static void Open(string deviceName, bool front)
		{
			Dictionary<string, string> table = new Dictionary<string, string>
			{
				["iso"] = "auto",
				["iso-values"] = "auto,100,200,400,800",
				["exposure-compensation"] = "0",
				["exposure-compensation-values"] = "-2,-1,0,1,2"
			};
			if (!front)
			{
				table["torch"] = "off";
				table["torch-values"] = "off,on";
				table["flash-mode"] = "off";
				table["flash-mode-values"] = "off,on,auto";
			}
			parameters[deviceName] = table;
		}

		/// <summary>
		/// Empty where the camera lacks the key.
		/// </summary>
		public static string GetParameter(string deviceName, string key)
		{
			return parameters[deviceName].TryGetValue(key, out string value) ? value : "";
		}

		public static void SetParameter(string deviceName, string key, string value)
		{
			parameters[deviceName][key] = value;
		}

		public static void SaveToPhotoAlbum(string fileName, byte[] png)
		{
			string album = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "PhotoAlbum")).FullName;
			File.WriteAllBytes(Path.Combine(album, fileName), png);
		}
	}
}
