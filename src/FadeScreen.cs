using UnityEngine;

/// <summary>
/// Full-screen overlay. SetScreenOverlayColor sets its colour at once; OnFadeIn fades it to
/// transparent and OnFadeOut back to the colour's opacity, over _duration seconds for a full fade.
/// The colour goes on the renderer's material each frame.
/// </summary>
public class FadeScreen : MonoBehaviour
{
	#region Variables
	[SerializeField] private Color	_color = Color.black;
	[SerializeField] private float	_duration = 1.0f;
	
	private float		_alpha;
	private float		_alphaTarget;
	private Renderer	_renderer;
	#endregion
	
	#region Unity methods
	void Awake()
	{
		_renderer = GetComponent<Renderer>();
		_alpha = _alphaTarget = _color.a;
	}
	
	void Update()
	{
		// At most one full fade per _duration: the target, kept within this frame's step.
		float step = Time.deltaTime / _duration;
		_alpha = Mathf.Clamp(_alphaTarget, _alpha - step, _alpha + step);
		_renderer.material.color = new Color(_color.r, _color.g, _color.b, _alpha);
	}
	#endregion
	
	#region APIs
	public void SetScreenOverlayColor(Color color)
	{
		_color = color;
		_alpha = _alphaTarget = color.a;
	}
	
	public void OnFadeIn()
	{
		_alphaTarget = 0.0f;
	}
	
	public void OnFadeOut()
	{
		_alphaTarget = _color.a;
	}
	#endregion
}
