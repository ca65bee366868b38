/*
 * Progress bar widget whose slider and filled sprite both mirror _progress, a value between 0 and
 * 1. Setup finds both in the instantiated slide and applies the starting value.
 * SetRelativeProgress clamps new values and hides the thumb and fill when progress is effectively
 * zero.
 */
using UnityEngine;

public class WidgetBar : GuiWidget {
	public float _progress;
	
	private UISlider 		_slider;
	private UIFilledSprite	_bar;
	#region Unity methode
	
	
	private void Start () {
	
	}
	
	private void Update () {
	
	}
	#endregion
	
	
	protected override void Setup()
	{
		_slider = _slide.GetComponentInChildren<UISlider>();
		_bar = _slide.GetComponentInChildren<UIFilledSprite>();
		
		_slider.sliderValue = _progress;
		_bar.fillAmount = _progress;
	}
	
	#region APIs

	
	public void SetRelativeProgress(float f)
	{
		
		_progress = Mathf.Clamp(f, 0.0f, 1.0f);
		
		_slider.sliderValue = this._progress;
		_bar.fillAmount = this._progress;
		
		// At or below 0.001 the thumb and fill are hidden and above it they are shown: 0.0005
		// hides them, 0.002 shows them.
		if(_progress <= 0.001f)
		{
			_slider.thumb.gameObject.SetActiveRecursively(false);
			_bar.gameObject.SetActiveRecursively(false);
		}
		if(_progress > 0.001f)
		{
			_slider.thumb.gameObject.SetActiveRecursively(true);
			_bar.gameObject.SetActiveRecursively(true);
		}
	}
	#endregion	
}
