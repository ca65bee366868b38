using UnityEngine;

public class GuiScreen : MonoBehaviour {
	
	#region
	public event BaseEvent	evtUiReady;
	#endregion
	#region
	public int 				_uiLayer = 10;
	#endregion
	
	#region
	
	/// <summary>
	/// Called every frame while non-null; null means idle.
	/// </summary>
	protected FSMState		_stateCurrent;
	
	[HideInInspector]public  GameObject 		_ui;
	[HideInInspector]public  Camera 			_uiCamera;
	[HideInInspector]public  UIPanel			_uiPanel;

	#endregion
	
	#region Methodes
	protected virtual void Start()
	{		
		// creation of the UI structure in code
		CreateNewUi();
	}
	
	protected virtual void Update()
	{
		if(_stateCurrent != null)
			_stateCurrent();
	}
	
	/// <summary>
	/// Widgets subscribe from OnEnable, so subclasses call this after base.Start. That way every
	/// widget links its slide under the panel created there.
	/// </summary>
	protected virtual void SendReady()
	{
		if(evtUiReady != null)
			evtUiReady();
	}
	
	
	
	#region Private Methodes
	
	
	#region Event Handler
	
	protected void CreateNewUi()
	{
		// add the NGUI's UiRoot script to the camera gameobject...
		// will be the root object of our game ui stuff
		GameObject goUiRoot = new GameObject("UI Root (2D)");
		goUiRoot.AddComponent<UIRoot>();

		// add the UIRoot component to our game object...
		// tell that it should not adjust its size automatically...
		// we setup a custom height for our screen content
		UIRoot uiRoot = goUiRoot.GetComponent<UIRoot>();
		if(uiRoot != null)
		{
			uiRoot.automatic = false;
			// With automatic off, content is laid out for a fixed height of 720; GuiTimeTrial
			// scales against the same 720.
			uiRoot.manualHeight = 720;
		}
		else
		{
			Debug.LogError("Error No UIRoot Component");
		}
		
		goUiRoot.layer = _uiLayer; // setup layer for the gamobject hierarchy
		// Example: layer 10 gives mask 1 << 10 = 1024.
		int uiLayerMask = 1 << _uiLayer; // build the layer mask for our camera to use
		
		// retrieves all the existing cameras / to setup the new one correctly
		float maxDepth = -1;
		bool noCameraRendering = true;
		bool managingAudioListener = true;
		// Also returns inactive and editor-only cameras, hence the skips below.
		Camera[] cameras = Resources.FindObjectsOfTypeAll(typeof(Camera)) as Camera[];
		for (int i = 0; i < cameras.Length; ++i)
		{
			// escape already destroyed cameras
			if (cameras[i].gameObject.active == false) continue;

			// escape the custom cameras
			if (cameras[i].name == "Preview Camera") continue;
			if (cameras[i].name == "SceneCamera") continue;

			// retrieves the depth of the existing cameras to create the new one just in front of them all
			maxDepth = Mathf.Max (maxDepth, cameras[i].depth);

			// remove the ui layer mask (to ensure we won't display our ui by the "main camera" for example)
			if ((_uiLayer != 0) && (cameras[i].cullingMask != uiLayerMask))
			{
				// Other cameras stop drawing the UI layer, unless a camera draws only that layer.
				// Layer 0 is skipped so Default is never stripped.
				cameras[i].cullingMask &= ~uiLayerMask;
			}
			
			// if not instancied, the new camera will be allow to fill the entire screen in front of the other existing stuff
			if ((cameras[i].enabled == true) && (cameras[i].gameObject.active == true))
			{
				noCameraRendering = false;
			}

			// check if a audi listenr already exist (we only need one by scene
			if (cameras[i].gameObject.GetComponent<AudioListener>() != null)
			{
				managingAudioListener = false;
			}
		}
	
		// create our camera game object inside the root gameobject created just before
		_uiCamera = NGUITools.AddChild<Camera> (goUiRoot);
		// Drawn after every camera found; with none found, -1 + 1 gives depth 0.
		_uiCamera.depth = maxDepth + 1f;
		_uiCamera.backgroundColor = Color.grey;
		_uiCamera.cullingMask = uiLayerMask;
		_uiCamera.orthographicSize = 1f;
		_uiCamera.orthographic = true;
		_uiCamera.nearClipPlane = -2f;
		_uiCamera.farClipPlane = 2f;
	
		// setup others required components and stuff
		if (cameras.Length > 0) {
			// A depth-only clear keeps the scene drawn by the other cameras. The skybox is cleared
			// only when none of them renders, and with no cameras at all the clear flags are left
			// as they are.
			_uiCamera.clearFlags = noCameraRendering ? CameraClearFlags.Skybox : CameraClearFlags.Depth;
		}
		if (managingAudioListener) {
			// Added only when no camera has one, since a scene keeps a single AudioListener.
			_uiCamera.gameObject.AddComponent<AudioListener> ();
		}
		_uiCamera.gameObject.AddComponent<UICamera> ();

		// here we create our anchor game object to represent the corners of the screen
		// it's a kind of fake screen panel... just 2D
		// we setup the UI managed by NGUI underneath (represented in the NGUI implementation by a UiPanel game object with his own Depth -> correctly using layers to setup the hierarchy)
		UIAnchor anchor = NGUITools.AddChild<UIAnchor> (_uiCamera.gameObject);
		anchor.uiCamera = _uiCamera;
		// GuiWidget.LinkToUI parents every slide under this panel.
		_uiPanel = NGUITools.AddChild<UIPanel> (anchor.gameObject);
		_ui = _uiPanel.transform.gameObject;
	}
	
	#endregion
	#endregion
	#endregion
}
