/*
 * Banner of checkbox tabs that marks the current menu screen. Setup indexes the slide's child
 * UICheckbox components by object name, shifts their parent by _padding.x and _margin, and applies
 * the uniform scale. active checks one entry by name and unchecks the rest.
 */
using UnityEngine;

using System.Collections.Generic;

public class WidgetMenuBanniere : GuiWidget {
	
	#region Variables
	
	Dictionary<string , UICheckbox> dico;
	
	public  float  _uniformScale = 1.0f;
	public  Vector3 _padding = Vector3.one;
	public  Vector3 _margin = Vector3.zero;
	
	#endregion
	
	#region Methods_Behaviour
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	#endregion
	
	#region Overrides_GuiWidget

	protected override void Setup ()
	{
		dico = new Dictionary<string, UICheckbox> ();
		UICheckbox[] checkboxs = _slide.GetComponentsInChildren < UICheckbox>();
		foreach (UICheckbox uiCheck in checkboxs)
			dico.Add(uiCheck.transform.name, uiCheck);
		// Needs at least one checkbox; the first one's parent is shifted as the container.
		Vector3 pos = checkboxs[0].transform.parent.position;
		pos.x += _padding.x;
		checkboxs[0].transform.parent.position = pos;
		checkboxs[0].transform.parent.position += _margin;
		_slideTrs.localScale = new Vector3  (_uniformScale, _uniformScale, _uniformScale);
	}
	
	public void updateScale()
	{
		
		_slideTrs.localScale = new Vector3  (_uniformScale, _uniformScale, _uniformScale);
	}

	public void active(string name)
	{
		foreach(UICheckbox t in dico.Values)
			t.isChecked=false;
		// An unknown name throws KeyNotFoundException after every box has already been unchecked.
		dico[name].isChecked = true;

	}
	#endregion
}
