/*
 * Relays NGUI's OnClick and OnPress messages on this object as C# events, each raised only when it
 * has subscribers.
 */
using UnityEngine;

public class UIBtn : MonoBehaviour {
	public event BaseEvent evtBtnClick;
	public event BaseEvent evtBtnPress;
	


	void Start () {
	
	}
	
	void Update () {
	
	}
	private void OnClick()
	{
		if(evtBtnClick!= null)
			evtBtnClick();
	}
	

	private void OnPress()
	{
		if(evtBtnPress!= null)
			evtBtnPress();
	}

}
