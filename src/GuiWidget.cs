/*
 * Base for HUD widgets that sit on the same GameObject as a GuiScreen. On enable a widget
 * subscribes to the screen's evtUiReady. When the screen fires it, the widget instantiates its
 * prefab under the screen's UIPanel and then runs the subclass Setup. Show and Hide recursively
 * toggle that instance, so none of them may be called before the ready event.
 */
using UnityEngine;

public class GuiWidget : MonoBehaviour {
	#region
	
	public GameObject _slidePrefab;
	
	protected GameObject _slide;
	protected Transform _slideTrs;
	
	protected GuiScreen 	_uiParent;
	
	#endregion

	#region Callback
	
	
	public void OnUIReady()
	{		
		LinkToUI();
		Setup();		
	}
	
	#endregion
		
	#region Unity methodes
	
	private void OnEnable()
	{
		Init ();
	}
	
	private void Start () {
	
	}
	
	private void Update () {
	
	}
	#endregion
	

		
	#region Methodes
	
	public void Init()
	{
		// Only a GuiScreen on this same GameObject is found; without one the widget never links or
		// sets up.
		_uiParent = this.gameObject.GetComponent<GuiScreen>();
		
		if(_uiParent != null)
			_uiParent.evtUiReady += this.OnUIReady;
	}
	
	protected virtual void Setup() {}
	
	public virtual void Show()
    {
		ActiveChild(_slideTrs, true);
    }
	
	public virtual void Hide()
	{
		ActiveChild(_slideTrs, false);
	}
	
	private void ActiveChild(Transform trs, bool isActive)
	{
		// Children are switched before the node itself, depth first.
		foreach(Transform child in trs)
		{
			ActiveChild(child,isActive);
		}
		
		NGUITools.SetActive(trs.gameObject, isActive);
		
	}	

	private void LinkToUI()
	{
		_slide = Instantiate(_slidePrefab) as GameObject;
        _slideTrs = _slide.transform;
		// Scale is reset before parenting; assigning Transform.parent keeps the world transform,
		// so the instance keeps unit world scale under the panel.
		_slideTrs.localScale = Vector3.one;
        _slideTrs.parent = _uiParent._uiPanel.transform;
	}
	
	public void LinkTo(Transform parent)
	{
		_slideTrs.parent = parent;
	}
	
	public GameObject GetGameObject()
	{
		return _slide;
	}
	
	public Transform GetParent()
	{
		return _slideTrs;
	}
	
	#endregion
	
	////temp function to complete for all widget when will necessary
	public virtual void ShowIOS()
	{
		Show();
	}
}
