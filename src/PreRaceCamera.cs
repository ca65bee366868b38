/*
 * Plays the pre-race camera intro. startAnim parents the main camera under _camParent and plays
 * the attached animation once, and the animation's events call OnFadeOut and OnEnd. OnEnd detaches
 * the camera and raises the end and camera-on-buggy events with the player's buggy.
 */
using UnityEngine;


public class PreRaceCamera : MonoBehaviour 
{
	public Transform			_camParent;
	
	private Animation			_cameraAnimation;
	private GameObject			_buggy;
	
	public event AnimIntroEnd		_animIntroEnd;
	public event CameraOnBuggy		_cameraOnBuggy;
	public event CameraIntroFade	_cameraIntroFade;
	
	
	public void startAnim()
	{
		Camera c  = Camera.mainCamera;
		c.transform.parent = _camParent;
		c.transform.localPosition = Vector3.zero;
		c.transform.localRotation = new Quaternion( 0.0f, 180.0f, 0.0f, 0.0f );

		// Play Anim
		_cameraAnimation = animation;
		// Once makes the animation stop at its end instead of looping.
		_cameraAnimation.wrapMode = WrapMode.Once;
		_cameraAnimation.Play();
	}
	
	void Update () 
	{
		
	}
	
	// ANIM CALL THIS EVENT
	public void OnFadeOut()
	{
		if ( _cameraIntroFade != null )
		{
			_cameraIntroFade();
		}
	}
	
	// ANIM CALL THIS EVENT
	public void OnEnd() 
	{
		_cameraAnimation.Stop();
		Camera c  = Camera.mainCamera;
		// Detached before listeners run, so they can reparent the camera.
		c.transform.parent = null;
		if ( _animIntroEnd != null )
		{
			_animIntroEnd();
		}
		
		if ( _cameraOnBuggy != null )
		{
			_cameraOnBuggy(BuggyFactory2.GetBuggy());
		}
	}
}
