/*
 * Stacks text lines by adding one WidgetLabel component per line to this GameObject. Each label
 * copies this component's layout settings, and Show and Hide apply to every label added so far.
 */
using UnityEngine;
using System.Collections.Generic;

using BaseCallBack = BaseEvent;
 
public class WidgetLabelStack : MonoBehaviour {
	
	#region Variables
	
	public GameObject _labelPrefab;

	public  string _labelText    = string.Empty;
	public  float  _uniformScale = 1.0f;
	public  Vector3 _padding = Vector3.one;
	public  Vector3 _margin = Vector3.zero;
	public Vector3 _marginStack  = Vector3.zero;
	
	List<WidgetLabel> _stack;
	
	#endregion
	
	#region Methods_Behaviour
	
	void Start () {
		
		// AddLabel uses this list without a null check, so it must not be called before Start.
		_stack = new List<WidgetLabel>();
		
	}
	
	void Update () {
	
	}
	
	#endregion
	
	#region Methods_Public
	
	public void AddLabel(string txt){


			WidgetLabel l = gameObject.AddComponent < WidgetLabel>();
			l._slidePrefab = _labelPrefab;
			l._labelText = _labelText;
			l._uniformScale = _uniformScale;
			l._padding = _padding;
			l._margin = _margin;
			// Each line is offset one more margin step: with _margin.y 20 and _marginStack.y 5,
			// the third label (Count 2) gets 20*3+5 = 65.
			l._margin.y = _margin.y * (_stack.Count+1) + _marginStack.y;
			l.OnUIReady();
		GameObject go = l.GetGameObject();
		// Named using Count before the Add, so names start at labelLine_0.
		go.name = "labelLine_" + _stack.Count + "";
		l.Text = txt;
		
		_stack.Add (l);
		
	}
	
	public void Show(){
		if (_stack != null){
			foreach (WidgetLabel l in _stack){
				l.Show();
			}
		}
	}
	
	public void Hide(){
		if (_stack != null){
			foreach (WidgetLabel l in _stack){
				l.Hide();
			}
		}
	}
	
	#endregion
}
