/*
 * Runs a camera capture demo drawn with immediate-mode OnGUI: a state machine walks from a start
 * screen through a live preview, optional settings pages, a still capture and a final-image
 * screen. Each OnGUI call reads the current State and draws only that screen. Buttons either
 * switch State directly or set it to Wait and hand a callback to the CameraCaptureController,
 * which sets the next State when its operation finishes. DrawPreview draws the live feed using
 * rotation and flip values that the controller pushes in through the delegate registered in Awake.
 * Saved images go to a fixed file name whose key in PlayerPrefs lets the start screen reload and
 * show the last saved photo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Elnonia.CamCap;

public class CameraCaptureOnGUIDemo : MonoBehaviour
{
	public CameraCaptureController controller ;
	public Texture2D finalImage;

	bool statusBarHidden = false ;

	/// <summary>
	/// Screens of the demo; OnGUI has no branch for Wait, so nothing is drawn while a controller
	/// operation is pending and no button can be pressed twice.
	/// </summary>
	enum State
	{
		Wait = -1,
		Begin = 0,
		CapturingPreview = 1,
		CapturedStill = 2,
		ShowFinal = 3,
		SetISO = 4,
		SetExposure = 5,
		ShowProperties = 6,
		ShowMemory = 7
	};


	State state = State.Begin;

	bool _buttonStyleSet = false ;
	GUIStyle _buttonStyle = new GUIStyle ();
	/// <summary>
	/// Built on first access rather than in the field initializer because GUI.skin is only usable
	/// inside OnGUI; the flag keeps it from being rebuilt every frame.
	/// </summary>
	GUIStyle buttonStyle
	{
		get
		{
			if ( ! _buttonStyleSet )
			{
				_buttonStyleSet = true ;
				_buttonStyle = new GUIStyle(GUI.skin.button);
				_buttonStyle.fontSize =  15 ;
				// Doubles the font on large screens, e.g. a 1080x1920 display has height over 1000
				// and gets size 30 instead of 15.
				if ( Screen.width > 1000 || Screen.height > 1000 )
				{
					_buttonStyle.fontSize = 30 ;
				}
			}
			return _buttonStyle ;
		}
	}

	GUIStyle topbarStyle = null;
	/// <summary>
	/// Uses null as its "not built" marker, unlike the flag used by the other two styles.
	/// </summary>
	GUIStyle TopbarStyle
	{
		get
		{
			if ( topbarStyle == null )
			{
				topbarStyle = new GUIStyle(GUI.skin.label) ;
				topbarStyle.richText = true;
				topbarStyle.fontStyle = FontStyle.Bold ;
				topbarStyle.alignment = TextAnchor.MiddleCenter ;
				// A 2x2 texture filled with 25%-alpha black gives the label a translucent dark
				// background when stretched; Apply uploads the pixels so they show up.
				Texture2D bgTex = new Texture2D(2, 2);
				bgTex.name = "Black" ;

				Color bgColor = new Color(0f,0f,0f,0.25f);
				bgTex.SetPixels(new Color[] { bgColor, bgColor, bgColor, bgColor });

				bgTex.Apply();
				topbarStyle.normal.background = bgTex ;
				topbarStyle.fontSize =  15 ;
				if ( Screen.width > 1000 || Screen.height > 1000 )
				{
					topbarStyle.fontSize =  30 ;
				}
			}
			return topbarStyle ;
		}
	}


	bool _labelStyleSet = false ;
	GUIStyle _labelStyle = new GUIStyle ();
	/// <summary>
	/// Left-aligned, bold label with the same translucent background, used for the property and
	/// memory rows and the start-screen text.
	/// </summary>
	GUIStyle labelStyle
	{
		get
		{
			if ( ! _labelStyleSet )
			{
				_labelStyleSet = true ;
				_labelStyle = new GUIStyle(GUI.skin.label);
				_labelStyle.fontSize =  15 ;
				_labelStyle.fontStyle = FontStyle.Bold ;
				_labelStyle.alignment = TextAnchor.LowerLeft ;
				Texture2D bgTex = new Texture2D(2, 2);
				Color bgColor = new Color(0f,0f,0f,0.25f);
				bgTex.SetPixels(new Color[] { bgColor, bgColor, bgColor, bgColor });
				bgTex.Apply();
				_labelStyle.normal.background = bgTex ;
				_labelStyle.fontSize =  15 ;
				if ( Screen.width > 1000 || Screen.height > 1000 )
				{
					_labelStyle.fontSize=  30 ;
				}

			}
			return _labelStyle ;
		}
	}

	public bool showCameraProperties = true ;
	Vector2 propertiesScrollPos = Vector2.zero;

	public bool saveCapturedImage = true;


	/// <summary>
	/// Static, so the throttled preview logging is shared by every instance of this component.
	/// </summary>
	static int printCounter = 0 ;

	/// <summary>
	/// Falls back to a controller on the same GameObject when none was assigned, then registers
	/// UpdatePreviewLayout so the controller can push layout values that DrawPreview reads.
	/// </summary>
	private void Awake()
	{
		if (controller == null)
		{
			Debug.LogError("Error CameraCaptureController of CameraCaptureDemo was not specified.");
			controller = gameObject.GetComponent<CameraCaptureController>();
		}
		controller.UpdatePreviewLayoutDeleg = new Action<int, bool, float>(this.UpdatePreviewLayout);
	}

	int nRotate;
	bool flipY;
	float aspect = 1f;
	/// <summary>
	/// Stores the values the controller reports; nRotate counts quarter turns and DrawPreview
	/// multiplies it by 90.
	/// </summary>
	void UpdatePreviewLayout(int nRotate, bool flipY, float aspect)
	{
		this.nRotate = nRotate;
		this.flipY = flipY;
		this.aspect = aspect ;
	}

	/// <summary>
	/// Exposure compensation bounds, filled when the Exposure button is pressed and read by the
	/// SetExposure screen.
	/// </summary>
	int exp_min;
	int exp_max;

	public bool showMemoryDiag;

	Texture2D _previous;
	/// <summary>
	/// Loads the last saved image from documents, using the file name stored under "prevSavedName",
	/// and caches it in _previous; setting _previous to null forces a reload on the next access.
	/// </summary>
	Texture2D previous
	{
		get
		{
			string lastName = PlayerPrefs.GetString("prevSavedName",string.Empty);
			if ( _previous == null && ! string.IsNullOrEmpty(lastName) )
				Documents.LoadTextureFromDocuments(lastName, out _previous);
			return _previous;
		}
	}

	/// <summary>
	/// Draws a square thumbnail a quarter of the screen wide, centred horizontally, below the
	/// start-screen label.
	/// </summary>
	void DrawLastImageTaken()
	{
		if ( previous == null )
			return ;

		float msz = Screen.width * 0.05f ;
		float imgTargetW = Screen.width / 4.0f ;
		Rect r = new Rect(Screen.width/2.0f - imgTargetW/2.0f, Screen.height/5.0f + msz, imgTargetW, imgTargetW);
		GUI.DrawTexture(r, previous);
		GUI.Label(r, "previous");
	}

	/// <summary>
	/// Draws the live preview at full screen height, with its width from the device aspect ratio,
	/// rotated and mirrored about the screen centre.
	/// </summary>
	void DrawPreview()
	{
		int videoRotation = -1 ;
		int videoW = -1 ;
		int videoH = -1 ;
		int requestedWidth = -1 ;
		int requestedHeight = -1 ;
		if ( controller.WebCamTexture != null )
		{
			WebCamTexture wct = controller.WebCamTexture ;
			videoRotation = wct.videoRotationAngle ;
			videoW = wct.width ;
			videoH = wct.height ;
			requestedWidth = wct.requestedWidth ;
			requestedHeight = wct.requestedHeight ;
		}

		Texture preview = controller.PreviewTexture ;
		bool backOrFront = controller.IsCurrentBackFacing() ;
		float previewRatio = controller.CameraDeviceAspectRatio ;
		// Width of the drawn preview. For example, a 1080x1920 screen with a ratio of 4/3 gives r
		// = 1440, wider than the screen.
		float r = Screen.height / previewRatio ;
		if ( Application.isEditor )
		{
			r = Screen.height * previewRatio ;
		}
		int imgHeight = Screen.height ;
		float offsetX = 0 ;
		// Both branches centre the preview: with r = 1440 on a 1080-wide screen, offsetX = -180
		// crops 180 px on each side; when r equals the width, offsetX stays 0.
		if ( r > Screen.width)
		{
			offsetX = (Screen.width - r) / 2.0f;
		}
		else if ( r < Screen.width )
		{
			offsetX = (Screen.width - r) / 2.0f;
		}

		bool flipX = false ;
		if ( Application.isEditor )
		{
			flipX = true ;
			// Writes the field, so in the editor the flip value last pushed by the controller is
			// replaced for later frames too.
			flipY = false ;
		}


		Rect dst = new Rect(offsetX, 0, r, imgHeight);
		float rotateDegrees = 90*nRotate ;
		// For odd quarter turns (and -1), the rect starts at the bottom with a negative height, so
		// the texture is drawn vertically mirrored before the platform-specific extra half turn.
		if ( nRotate == 1 || nRotate == 3 || nRotate == -1 )
		{
			dst = new Rect(offsetX, imgHeight, r, -Screen.height );

			if ( Application.isEditor )
			{
				rotateDegrees += 180f ;
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				if ( flipY )
				{
					rotateDegrees += 180 ;
				}
				if ( backOrFront )
				{
					flipX = true ;
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				rotateDegrees += 180 ;
			}
		}

		// Post-increment means the first call logs and then every 60th call after it.
		if ( printCounter++ % 60 == 0 || printCounter < 2 )
			Debug.Log("CameraCaptureKit: rotate = "+nRotate+"/"+rotateDegrees+" this.flipY = "+flipY+" flipX="+flipX+" offx = "+offsetX+" cdar="+previewRatio );

		if ( flipX )
		{
			// Mirrors horizontally by starting at the right edge and drawing with a negative
			// width. For example, offsetX = -180 and width 1440 gives x = 1260 and width -1440,
			// covering 1260 down to -180.
			dst = new Rect(Screen.width - offsetX , dst.y, -dst.width, dst.height);
		}

		// RotateAroundPivot changes GUI.matrix; the matching negative rotation after drawing
		// restores it, so later buttons and labels are drawn unrotated.
		GUIUtility.RotateAroundPivot(rotateDegrees, new Vector2( Screen.width/2.0f, Screen.height/2.0f));
		preview.wrapMode = TextureWrapMode.Repeat ;
		GUI.DrawTextureWithTexCoords(dst, preview, new Rect(0,0,1,1));
		GUIUtility.RotateAroundPivot(-rotateDegrees, new Vector2( Screen.width/2.0f, Screen.height/2.0f));
	}

	void OnGUI()
	{
		if ( controller == null )
			return ;

		// This local shadows the nRotate field and holds the raw videoRotationAngle in degrees; it
		// is only shown in the properties debug line.
		int nRotate = -1 ;
		int videoW = -1 ;
		int videoH = -1 ;
		int requestedWidth = -1 ;
		int requestedHeight = -1 ;
		if ( controller.WebCamTexture != null )
		{
			WebCamTexture wct = controller.WebCamTexture ;
			if ( wct != null )
			{
				nRotate = wct.videoRotationAngle ;
				videoW = wct.width ;
				videoH = wct.height ;
				requestedWidth = wct.requestedWidth ;
				requestedHeight = wct.requestedHeight ;
			}
		}
		bool backOrFront = controller.IsCurrentBackFacing() ;


		// draw last final
		if ( state == State.ShowFinal && finalImage != null )
		{
			// Portrait image: the drawn width is derived from the screen width and aspect ratio;
			// if wider than the screen, sx shifts it left by half the excess, e.g. 1440 on 1080
			// gives sx = -180.
			if ( finalImage.height > finalImage.width )
			{
				float previewRatio = controller.CameraDeviceAspectRatio ;
				float ww = Screen.width * previewRatio ;
				if ( ! Application.isEditor )
				{
					ww = Screen.width / previewRatio ;
				}
				float sx = 0 ;
				if ( ww > Screen.width )
				{
					sx = (Screen.width - ww) / 2.0f;
				}
				GUI.DrawTexture( new  Rect(sx, 0, ww, Screen.height), finalImage);
			}
			else
			{
				// Landscape image: hh is used as the width of the drawn rect and sy as its x, with
				// the height fixed to the screen height.
				float previewRatio = controller.CameraDeviceAspectRatio ;
				float hh = Screen.height * previewRatio ;
				if ( ! Application.isEditor )
				{
					hh = Screen.height / previewRatio ;
				}
				float sy = 0 ;
				if ( hh > Screen.width )
				{
					sy = (Screen.width - hh) / 2.0f;
				}
				GUI.DrawTexture( new  Rect(sy, 0, hh, Screen.height), finalImage);
			}
		}

		Rect startBtnRect = new Rect( Screen.width/2.0f - 200, Screen.height - 400 - 30, 400, 400);
		Rect propBtn = new Rect( 0, 30, 500, 300);
		Rect memBtn = new Rect( 500+30, 30, 500, 300);
		float marginSz = Screen.width * 0.05f ;

		if ( Application.isEditor )
		{
			startBtnRect = new Rect( Screen.width/2.0f - 50, Screen.height - 100 - 30, 100, 100);
			propBtn = new Rect( 0, 0, 100, 25);
			memBtn = new Rect( 100+15, 0, 100, 25);
		}

		float btnWidth = Screen.width / 1.5f ;
		float btnHeight = btnWidth/4.0f ;
		// Shared bottom button slot, two thirds of the screen wide. For example, on 1080x1920 with
		// marginSz = 54 it is 720x180 at x = 180, y = 1686.
		Rect clickableWindow = new Rect(Screen.width/2.0f - btnWidth/2.0f, Screen.height - btnHeight - marginSz, btnWidth, btnHeight);

		if ( state == State.Begin )
		{
			Rect wndLabel = new Rect(Screen.width/6.0f, 0, Screen.width - Screen.width/6.0f, Screen.height/5.0f);
			Rect backBtn = new Rect(0, 0, Screen.width/6.0f, wndLabel.height);

			GUI.Label(wndLabel,"This demo shows you how to use Camera Capture Kit with OnGUI\n( This demo is more advanced, check out the UI/Prefab demo for a drag-n-drop solution.", labelStyle);
			if ( GUI.Button( backBtn, "Back", buttonStyle))
			{
				SceneManager.LoadScene("DemoLauncher");
			}

			DrawLastImageTaken();

			// Clears the previous result every frame the start screen is shown, so ShowFinal only
			// draws an image captured in this session.
			finalImage = null ;

			if ( GUI.Button(clickableWindow, "Start Camera", buttonStyle))
			{
				// Frees the thumbnail texture before starting the camera; the previous property
				// reloads it from documents if it is needed again.
				if ( _previous != null )
				{
					Destroy(_previous);
					_previous = null ;
				}
				state = State.Wait ;
				controller.StartCamera(delegate (bool ok)
				{
					// A failed start returns to the start screen instead of leaving the demo stuck
					// in Wait.
					state = ok ? State.CapturingPreview : State.Begin ;
					if ( ! ok )
					{
						Debug.LogError("Demo: Error starting camera.");
					}
				});
			}
		}

		else if ( state == State.CapturingPreview )
		{
			DrawPreview();

			// Counts the same conditions, in the same order, as the buttons below, so each
			// button's slot index numbtn lines up with the equal-width division of the screen.
			int numControls = 0;
			if ( controller.IsTorchAvailable )
				numControls++ ;
			if ( controller.IsFlashAvailable )
				numControls++ ;
			if ( controller.IsFlipAvailable )
				numControls++ ;
			if ( controller.IsISOAvailable )
				numControls++ ;
			if ( controller.IsExposureCompensationAvailable)
				numControls++ ;
			if ( showCameraProperties )
				numControls++ ;
			if ( showMemoryDiag )
				numControls++ ;
			float remainingWidthToDivide = Screen.width ;

			// The top bar width is split evenly, e.g. four controls on a 1080-wide screen get 270
			// px each.
			float btnWidth2 = remainingWidthToDivide / numControls ;
			float btnHeight2 = marginSz*4 ;

			int numbtn = 0;

			if ( controller.IsTorchAvailable )
			{
				Rect torchTog = new Rect(btnWidth2*numbtn, 0, btnWidth2, btnHeight2);
				if ( GUI.Button(torchTog, controller.IsTorchEnabled == false ? "Torch:Off" : "Torch:On", buttonStyle))
				{
					controller.SetTorchEnabled( ! controller.IsTorchEnabled);
				}
				numbtn++ ;
			}

			if ( controller.IsFlashAvailable )
			{
				Rect flashMode = new Rect(btnWidth2 * numbtn, 0, btnWidth2, btnHeight2);
				if ( GUI.Button(flashMode, "Flash:"+controller.CurrentFlashMode, buttonStyle) )
				{
					controller.SetNextFlashMode();
				}
				numbtn++ ;
			}

			if (controller.IsFlipAvailable)
			{
				Rect flipBtn = new Rect(btnWidth2*numbtn, 0, btnWidth2, btnHeight2);
				if ( GUI.Button(flipBtn, "Flip", buttonStyle) )
				{
					state = State.Wait ;
					controller.FlipCameraFacing(delegate
					                                  {
						state = State.CapturingPreview ;
					});
				}
				numbtn++ ;
			}
			if ( controller.IsISOAvailable )
			{
				Rect isoBtn = new Rect(btnWidth2*numbtn, 0, btnWidth2, btnHeight2);
				if ( GUI.Button(isoBtn, "ISO:"+controller.LastISOValueSet, buttonStyle))
				{
					state = State.SetISO ;
				}
				numbtn++ ;
			}
			if ( controller.IsExposureCompensationAvailable )
			{
				Rect expBtn = new Rect(btnWidth2*numbtn, 0, btnWidth2, btnHeight2);
				if ( GUI.Button(expBtn, "Exposure", buttonStyle))
				{
					controller.GetExposureCompensationRange(out exp_min, out exp_max);
					state = State.SetExposure ;
				}
				numbtn++ ;
			}
			if ( showCameraProperties )
			{
				Rect deviceProps = new Rect(btnWidth2*numbtn, 0, btnWidth2, btnHeight2);
				string text = "Device Properties";
				// A shorter label is used when five or more buttons share the bar.
				if ( numControls >= 5 )
				{
					text = "DProps" ;
				}
				// When this is the only control, it is drawn half the screen wide and centred
				// instead of full width.
				if ( numControls == 1 )
				{
					btnWidth2 = Screen.width / 2.0f ;
					deviceProps = new Rect(Screen.width/2.0f-btnWidth2/2.0f, 0, btnWidth2, btnHeight2);
				}
				if ( GUI.Button(deviceProps, text, buttonStyle))
				{
					state = State.ShowProperties ;
				}
				numbtn++ ;
			}
			if ( showMemoryDiag )
			{
				Rect showMem = new Rect(btnWidth2*numbtn, 0, btnWidth2, btnHeight2);
				string text = "MemD.";
				if ( numControls == 1 )
				{
					btnWidth2 = Screen.width / 2.0f ;
					showMem = new Rect(Screen.width/2.0f-btnWidth2/2.0f, 0, btnWidth2, btnHeight2);
				}
				if ( GUI.Button(showMem, text , buttonStyle))
				{
					// Takes the texture snapshot that the ShowMemory screen lists; the list is not
					// refreshed while that screen stays open.
					ResourceChecker.CheckResources();
					state = State.ShowMemory;
				}
				numbtn++ ;
			}


			float camBtnWidth = Screen.width / 3.0f ;
			Rect camBtn = new Rect(Screen.width/2.0f - camBtnWidth/2.0f, Screen.height - camBtnWidth - marginSz, camBtnWidth, camBtnWidth);
			if ( GUI.Button(camBtn, "Take photo", buttonStyle) )
			{
				state = State.Wait ;
				controller.CaptureStillImage(delegate(bool ok) 
				                                   {
					Debug.Log("DEMO: Capturing still image done ok= "+ok);
					// Moves to CapturedStill even when the capture failed; only the error log
					// differs.
					state = State.CapturedStill ;
					if ( ! ok )
					{
						Debug.LogError("Error taking still");
					}
				});
			}
		}
		else if (state == State.CapturedStill )
		{
			DrawPreview();

			if ( GUI.Button(clickableWindow, "Retake photo", buttonStyle))
			{
				// Retake hands the still back to the controller and resumes the live preview.
				controller.DiscardStillImageAndContinue();
				state = State.CapturingPreview;
			}

			float useButtonWidth2 = Screen.width / 2.0f ;
			float useButtonHeight = marginSz * 2 ;
			Rect usePhoto = new Rect(Screen.width/2.0f-useButtonWidth2/2, 0, useButtonWidth2, useButtonHeight);

			if ( GUI.Button(usePhoto, "Use photo", buttonStyle) )
			{
				// The callback stores the texture, saves it under the fixed name when
				// saveCapturedImage is set, records that name for the start-screen thumbnail and
				// clears the cached thumbnail so it reloads.
				controller.GetStillImageAndCleanup(delegate(Texture2D tex)
				                                         {
					finalImage = tex;
					if ( finalImage != null && saveCapturedImage )
					{
						Debug.Log("DEMO: Automaticly saved image to documents( for testing )");
						Documents.SaveTextureToDocuments("savedimage.png", finalImage);
						PlayerPrefs.SetString("prevSavedName", "savedimage.png");
						_previous = null ;
					}
					state = State.ShowFinal ;
				});
			}
		}

		else if (state == State.SetISO )
		{
			DrawPreview();
			GUI.Label(new Rect(0, 0, Screen.width, marginSz*2), "Set ISO", TopbarStyle);

			float isobtnwidth = Screen.width / 1.5f ;
			float isobtnheight = marginSz*2 ;
			float btnX = Screen.width/2.0f ;
			btnX -= isobtnwidth/2.0f ;
			float btnY = 0 ;
			// The option buttons start three margins down, below the title bar, and stack downward
			// by their own height.
			btnY += marginSz * 3 ;

			string[] isov = controller.SupportedISOValues ;
			foreach( string iso in isov )
			{
				Rect sisbtn = new Rect(btnX, btnY, isobtnwidth, isobtnheight);
				btnY += isobtnheight ;
				if ( GUI.Button(sisbtn, ""+iso, buttonStyle))
				{
					Debug.Log("DEMO: Setting ISO to : "+iso);
					// Picking an ISO value applies it and returns straight to the preview.
					controller.ISOValue = iso ;
					state = State.CapturingPreview ;
				}
			}

			if ( GUI.Button(clickableWindow, "Back", buttonStyle))
			{
				state = State.CapturingPreview ;
			}
		}
		else if ( state == State.SetExposure )
		{
			DrawPreview();
			GUI.Label(new Rect(0, 0, Screen.width, marginSz*2), "Camera Exposure", TopbarStyle);

			List<int> values = new List<int>();
			// Inclusive range, e.g. exp_min = -2 and exp_max = 2 give five buttons; if exp_min
			// exceeds exp_max the list is empty.
			for ( int av = exp_min ; av <= exp_max; av++ )
			{
				values.Add(av);
			}

			float isobtnwidth = Screen.width / 1.5f ;
			float isobtnheight = marginSz*2 ;
			float btnX = Screen.width/2.0f ;
			btnX -= isobtnwidth/2.0f ;
			float btnY = 0 ;
			btnY += marginSz * 3 ;
			foreach( int exposure in values )
			{
				Rect sisbtn = new Rect(btnX, btnY, isobtnwidth, isobtnheight);
				btnY += isobtnheight ;
				if ( GUI.Button(sisbtn, ""+exposure, buttonStyle))
				{
					Debug.Log("DEMO: Setting exposure compensation to  :"+exposure);
					controller.SetExposureCompensation(exposure);
					// On iPhone with ISO still at "auto", the ISO is also forced to "800" along
					// with the compensation value.
					if ( Application.platform == RuntimePlatform.IPhonePlayer && controller.LastISOValueSet == "auto")
					{
						Debug.Log("DEMO: On iOS we need to set the ISO to non-auto to make the exposure compensation take effect");
						controller.ISOValue = "800" ;
					}
					state = State.CapturingPreview ;
				}
			}
			if ( GUI.Button(clickableWindow, "Back", buttonStyle) )
			{
				state = State.CapturingPreview ;
			}
		}

		else if ( state == State.ShowProperties )
		{
			DrawPreview();

			GUI.Label(new Rect(0, 0, Screen.width, marginSz*2), "Show Properties", TopbarStyle);

			float propwidth = Screen.width  ;

			float propHeight = marginSz * 2.0f ;

			float startx = marginSz ;

			float v = 0 ;
			v += marginSz * 3 ;

			// Content height is one row plus half a margin per property, plus one more row for the
			// debug line; e.g. 10 properties give 11 rows.
			float virtualHeight = 0;
			foreach ( CameraProperty camprop in controller.CameraProperties )
			{
				virtualHeight += propHeight + marginSz/2.0f ;
			}
			virtualHeight += propHeight + marginSz/2.0f ;

			// The visible area runs from below the title bar down to the top of the Back button,
			// i.e. clickableWindow.y - 2*marginSz tall.
			float scrollAreaHeight = Screen.height - marginSz*2 - (Screen.height-clickableWindow.y) ;

			Rect scrollArea = new Rect(0, 0, Screen.width, virtualHeight);

			// propertiesScrollPos is shared with the memory screen, so a scroll position carries
			// over between the two.
			propertiesScrollPos =
				GUI.BeginScrollView(new Rect(0, marginSz*2, Screen.width, scrollAreaHeight),
				                    propertiesScrollPos, scrollArea);

			foreach ( CameraProperty camprop in controller.CameraProperties )
			{
				Rect propr = new Rect(startx, v, (propwidth-startx*2.0f), propHeight);
				v += propHeight + marginSz/2.0f ;
				// An empty StrAvailable is shown as "not supported" instead of a list of values.
				bool hasAvail = camprop.StrAvailable.Length > 0 ;
				GUI.Label(propr, ""+camprop.Name+" = "+camprop.Value+(hasAvail ? "\navail: "+camprop.StrAvailable : "\nnot supported"),labelStyle);
			}

			Rect debugr = new Rect(startx, v, (propwidth-startx*2.0f), propHeight);
			string debugmessage = "VRA:"+nRotate+" BackF:"+backOrFront+" WebCamTexDims:"+videoW+","+videoH+" reqWH="+requestedWidth+","+requestedHeight ;
			GUI.Label(debugr, debugmessage, labelStyle);
			v += propHeight + marginSz/2.0f ;

			GUI.EndScrollView();

			if ( GUI.Button(clickableWindow, "Back", buttonStyle))
			{
				state = State.CapturingPreview ;
			}
		}

		else if (state == State.ShowMemory )
		{
			DrawPreview();

			GUI.Label(new Rect(0, 0, Screen.width, marginSz*2), "Memory", TopbarStyle);

			float propwidth = Screen.width  ;

			float propHeight = marginSz * 2.0f ;

			float startx = marginSz ;

			float v = 0 ;
			v += marginSz * 3 ;


			List<string> debugLines = new List<string>();

			debugLines.Add("NumTex : "+ResourceChecker.ActiveTextures.Count);

			int tot = 0;
			foreach ( TextureDetails td in ResourceChecker.ActiveTextures )
			{
				tot += td.memSizeKB ;
			}
			// Integer division reports whole megabytes, e.g. 1500 KB total shows as 1mb.
			debugLines.Add("TexMem : "+(tot/1024)+"mb" );
			int numsm = 0;

			foreach ( TextureDetails td in ResourceChecker.ActiveTextures )
			{
				// Textures under 500 KB are only counted; larger ones get their own line with
				// their size in whole megabytes.
				if ( td.memSizeKB < 500 )
				{
					numsm++;
				}
				else
				{
					debugLines.Add(""+td.texture.name+" sz="+ (td.memSizeKB/1024)+"mb" );
				}
			}
			debugLines.Add("NumSmall="+numsm);

			float virtualHeight = 0;
			foreach ( var str in debugLines )
			{
				virtualHeight += propHeight + marginSz/2.0f ;
			}
			virtualHeight += propHeight + marginSz/2.0f ;
			
			float scrollAreaHeight = Screen.height - marginSz*2 - (Screen.height-clickableWindow.y) ;
			
			Rect scrollArea = new Rect(0, 0, Screen.width, virtualHeight);
			
			propertiesScrollPos =
				GUI.BeginScrollView(new Rect(0, marginSz*2, Screen.width, scrollAreaHeight),
				                    propertiesScrollPos, scrollArea);


			foreach ( var str in debugLines )
			{
				Rect propr = new Rect(startx, v, propwidth-startx*2.0f, propHeight);
				v += propHeight + marginSz/2.0f ;
				GUI.Label(propr,""+str, labelStyle);
			}

			Rect debugr = new Rect(startx, v, (propwidth-startx*2.0f), propHeight);
			// Estimates the webcam frame at 4 bytes per pixel, e.g. 1920x1080 gives 8294400 bytes,
			// 8100 KB, shown as 7 mb; with no webcam texture the -1 dimensions give 0.
			string debugmessage = 
				"WebCamTexDims:"+videoW+","+videoH+" reqWH="
					+requestedWidth+","+requestedHeight
					+ " memsz = "+((videoW*videoH*4)/1024/1024)+" mb" ;
			GUI.Label(debugr, debugmessage, labelStyle);
			v += propHeight + marginSz/2.0f ;

			GUI.EndScrollView();

			
			if ( GUI.Button(clickableWindow, "Back", buttonStyle))
			{
				state = State.CapturingPreview ;
			}
		}

		else if ( state == State.ShowFinal)
		{
			GUI.Label(new Rect(0, 0, Screen.width, marginSz*2), "Final Image", TopbarStyle);

			// Screen.width / 4 is integer division, e.g. 270 on a 1080-wide screen, so each button
			// is a 270 px square.
			float finButtonWidth = Screen.width / 4 ;
			float finButtonHeight = finButtonWidth / 2.0f ;

			// Subtracting finButtonHeight, half the button width, centres Restart. With marginSz =
			// 54, the album button sits at x = 405 + 270 + 54 = 729 and the documents button at
			// 405 - 270 - 54 = 81.
			Rect restartBtn = new Rect(Screen.width/2.0f - finButtonHeight , Screen.height - finButtonWidth - marginSz, finButtonWidth, finButtonWidth);
			Rect savePhotoContinue = new Rect(Screen.width/2.0f - finButtonHeight + finButtonWidth + marginSz, Screen.height - finButtonWidth - marginSz, finButtonWidth, finButtonWidth);
			Rect saveDocContinue = new Rect(Screen.width/2.0f - finButtonHeight - finButtonWidth - marginSz, Screen.height - finButtonWidth - marginSz, finButtonWidth, finButtonWidth);

			if ( GUI.Button(restartBtn, "Restart", buttonStyle) )
			{
				state = State.Begin ;
			}

			if ( GUI.Button(savePhotoContinue, "Save to Album\n&\nRestart", buttonStyle) )
			{
				// Every save button ends in Begin, which clears finalImage on its next frame.
				Documents.SaveTextureToPhotoAlbum("savedimage.png", finalImage);
				state = State.Begin ;
			}

			if ( GUI.Button(saveDocContinue, "Save to Documents\n&\nRestart", buttonStyle) )
			{
				Documents.SaveTextureToDocuments("savedimage.png", finalImage);
				// Records the file name so the start screen's previous property can load it as the
				// thumbnail.
				PlayerPrefs.SetString("prevSavedName", "savedimage.png");
				state = State.Begin ;
			}
		}
	}




}
