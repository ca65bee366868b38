/*
 * Label widget that sizes a sliced background to its text. Setup sets the initial text and nudges
 * the label right by the padding x. It then sizes the background to the slide's widget bounds plus
 * padding, offsets both by the margin and finally applies a uniform scale. Text and setText change
 * the shown text afterwards and need Setup to have run.
 */
using UnityEngine;

public class WidgetLabel : GuiWidget {
	public string	_labelText = string.Empty;
	public float 	_uniformScale = 1f;
	public Vector3 	_padding = Vector3.one;		// Padding sur SCALE labelbackgroud
	public Vector3 	_margin = Vector3.zero;		// Margin sur position de dépare pour likage avec le parent
		
		private UILabel	_lbl;
		private UISlicedSprite	_background;

	#region Unity methods
	
	private void Start () {
	
	}
	
	private void Update () {
	
	}

	#endregion
	
	#region overrides methods
	protected override void Setup()
	{
		_lbl = _slide.GetComponentInChildren<UILabel>();
		_lbl.text = _labelText;
			
		
		 Vector3 labelPos = _lbl.transform.position;
		 labelPos.x += _padding.x;
		_lbl.transform.position = labelPos;	
		
		// auto size widget
		Bounds labelBound = NGUIMath.CalculateRelativeWidgetBounds(_slideTrs);
		
		// auto scale the background
		
		_background = _slide.GetComponentInChildren<UISlicedSprite>();
		// Bounds are measured before the margin and scale are applied, so the background matches
		// the unscaled, padded label.
		_background.transform.localScale = labelBound.size + _padding;
		
		
		_lbl.transform.position += _margin;
		_background.transform.position += _margin;
		

		
		_slideTrs.localScale = new Vector3(_uniformScale,_uniformScale,_uniformScale);
		
	}

	#endregion
	
	#region APIs
	public string Text
	{
		get
		{
			return _labelText;
		}
		set
		{
			_labelText = value;
			// The setter needs _lbl, which exists only after OnUIReady has run Setup.
			_lbl.text = _labelText;
		}
	}
	
	public void Dispose()
	{
		// Takes back the margin that Setup added.
		_lbl.transform.position -= _margin;
		_background.transform.position -= _margin;
	}

	
	public void setText(string name, string text)
	{
		// Matches child labels by GameObject name, so several labels with the same name all
		// change.
		foreach(UILabel label in _slide.GetComponentsInChildren<UILabel>())
			{
				if(label.name == name )
				{
					label.text = text;
				}
			}
	}

	#endregion
}
