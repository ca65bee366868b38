using UnityEngine;

/// <summary>
/// Logs each gesture from the assigned GestureManager; gestureMgr must be set in the inspector or
/// Start throws.
/// </summary>
public class GestureListener : MonoBehaviour
{
	// INSPECTOR TEST GESTURE MANAGER.
	public GestureManager gestureMgr;
	
	private void Start ()
	{
		// Add event listener. 
		gestureMgr.evtTap += OnTap;
		gestureMgr.evtLongPress += OnLongPress;
		gestureMgr.evtSlide += OnSlide;
	}
	
	private void OnDestroy ()
	{
		// Remove event listener, as the gesture manager may live on.
		gestureMgr.evtTap -= OnTap;
		gestureMgr.evtLongPress -= OnLongPress;
		gestureMgr.evtSlide -= OnSlide;
	}
	
	private void Update()
	{
		
	}
	
	public void OnTap(Vector3 pos)
	{
		Debug.Log("OnTap " + pos + "");
	}
	
	public void OnLongPress(Vector3 pos)
	{
		Debug.Log("OnLongPress " + pos + "");
	}
	
	/// <summary>
	/// The slide position is the per-frame delta, not a screen point.
	/// </summary>
	public void OnSlide(Vector3 pos)
	{
		Debug.Log("OnSlide " + pos + "");
	}
}
