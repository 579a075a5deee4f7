using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elnonia.CamCap
{
	public class CameraProperty
	{
		public string Name ;
		public string Value ;
		public string StrAvailable ;
	}

	/// <summary>
	/// Drives the phone's camera through WebCamTexture, and the native controls of the camera in
	/// use through NativeCamera. Each control's supported values stand comma-separated under
	/// "key-values", empty where the camera lacks it.
	/// </summary>
	public class CameraCaptureController : MonoBehaviour
	{
		static readonly string[] propertyKeys = { "torch", "flash-mode", "iso", "exposure-compensation" } ;

		/// <summary>
		/// Called whenever the camera starts with its quarter turns, vertical mirroring and aspect.
		/// </summary>
		public Action<int, bool, float> UpdatePreviewLayoutDeleg ;

		bool frontFacing = false ;
		WebCamTexture webCamTexture ;
		Texture2D still ;

		public WebCamTexture WebCamTexture
		{
			get { return webCamTexture ; }
		}

		/// <summary>
		/// The still while one is held, else the camera's texture.
		/// </summary>
		public Texture PreviewTexture
		{
			get { return still != null ? still : webCamTexture ; }
		}

		/// <summary>
		/// Width over height of the camera last started, kept after it stops.
		/// </summary>
		public float CameraDeviceAspectRatio { get ; private set ; }

		public bool IsCurrentBackFacing()
		{
			return ! frontFacing ;
		}

		public void StartCamera(Action<bool> done)
		{
			foreach ( WebCamDevice device in WebCamTexture.devices )
			{
				if ( device.isFrontFacing == frontFacing )
				{
					webCamTexture = new WebCamTexture(device.name, 1280, 720);
					webCamTexture.Play();
					CameraDeviceAspectRatio = webCamTexture.width / (float)webCamTexture.height ;
					if ( UpdatePreviewLayoutDeleg != null )
					{
						UpdatePreviewLayoutDeleg(webCamTexture.videoRotationAngle / 90, webCamTexture.videoVerticallyMirrored, CameraDeviceAspectRatio);
					}
					done(true);
					return ;
				}
			}
			done(false);
		}

		void StopCamera()
		{
			webCamTexture.Stop();
			Destroy(webCamTexture);
			webCamTexture = null ;
		}

		public bool IsFlipAvailable
		{
			get { return WebCamTexture.devices.Length > 1 ; }
		}

		public void FlipCameraFacing(Action<bool> done)
		{
			StopCamera();
			frontFacing = ! frontFacing ;
			StartCamera(done);
		}

		string GetParameter(string key)
		{
			return NativeCamera.GetParameter(webCamTexture.deviceName, key);
		}

		void SetParameter(string key, string value)
		{
			NativeCamera.SetParameter(webCamTexture.deviceName, key, value);
		}

		string[] SupportedValues(string key)
		{
			string values = GetParameter(key + "-values");
			return values.Length == 0 ? new string[0] : values.Split(',');
		}

		public bool IsTorchAvailable
		{
			get { return SupportedValues("torch").Length > 0 ; }
		}

		public bool IsTorchEnabled
		{
			get { return GetParameter("torch") == "on" ; }
		}

		public void SetTorchEnabled(bool enabled)
		{
			SetParameter("torch", enabled ? "on" : "off");
		}

		public bool IsFlashAvailable
		{
			get { return SupportedValues("flash-mode").Length > 0 ; }
		}

		public string CurrentFlashMode
		{
			get { return GetParameter("flash-mode") ; }
		}

		/// <summary>
		/// Moves to the next supported flash mode, round again after the last.
		/// </summary>
		public void SetNextFlashMode()
		{
			string[] modes = SupportedValues("flash-mode");
			SetParameter("flash-mode", modes[(Array.IndexOf(modes, CurrentFlashMode) + 1) % modes.Length]);
		}

		public bool IsISOAvailable
		{
			get { return SupportedISOValues.Length > 0 ; }
		}

		public string[] SupportedISOValues
		{
			get { return SupportedValues("iso") ; }
		}

		public string ISOValue
		{
			set { SetParameter("iso", value); }
		}

		public string LastISOValueSet
		{
			get { return GetParameter("iso") ; }
		}

		public bool IsExposureCompensationAvailable
		{
			get { return SupportedValues("exposure-compensation").Length > 0 ; }
		}

		public void GetExposureCompensationRange(out int min, out int max)
		{
			min = int.MaxValue ;
			max = int.MinValue ;
			foreach ( string value in SupportedValues("exposure-compensation") )
			{
				int compensation = int.Parse(value);
				min = Math.Min(min, compensation);
				max = Math.Max(max, compensation);
			}
		}

		public void SetExposureCompensation(int value)
		{
			SetParameter("exposure-compensation", value.ToString());
		}

		public List<CameraProperty> CameraProperties
		{
			get
			{
				List<CameraProperty> properties = new List<CameraProperty>();
				foreach ( string key in propertyKeys )
				{
					properties.Add(new CameraProperty { Name = key, Value = GetParameter(key), StrAvailable = GetParameter(key + "-values") });
				}
				return properties ;
			}
		}

		/// <summary>
		/// Copies the camera's current frame into a still and pauses the camera, so the preview
		/// holds the still.
		/// </summary>
		public void CaptureStillImage(Action<bool> done)
		{
			if ( webCamTexture == null || ! webCamTexture.isPlaying )
			{
				done(false);
				return ;
			}
			still = new Texture2D(webCamTexture.width, webCamTexture.height);
			still.SetPixels(webCamTexture.GetPixels());
			still.Apply();
			webCamTexture.Pause();
			done(true);
		}

		public void DiscardStillImageAndContinue()
		{
			Destroy(still);
			still = null ;
			webCamTexture.Play();
		}

		/// <summary>
		/// Hands the still over, then stops and destroys the camera's texture.
		/// </summary>
		public void GetStillImageAndCleanup(Action<Texture2D> done)
		{
			Texture2D tex = still ;
			still = null ;
			done(tex);
			StopCamera();
		}
	}
}
