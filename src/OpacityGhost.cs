/*
 * Makes a ghost translucent: every child material switches to a transparent vertex-lit shader
 * tinted with _color. Each frame, the alpha follows the squared distance to the main camera.
 */
using UnityEngine;
using System.Collections.Generic;


public class OpacityGhost : MonoBehaviour 
{
	public		float		_distance = 50.0f;
	public		float		_alphaValueMax = 0.9f;
	public		float		_alphaValueMin = 0.1f;
	public		Color		_color = Color.white;
	
	private 	Shader		_shader_transparent = null;
	private		Renderer[]	_rendererChild = null;
	private		List<Material>	_materialChild = null;
	private		Transform	_camPosition;
	private		Transform	_ghostPosition;
	private		float		_squareDistance;
	
	
	void Start () 
	{
		_squareDistance = _distance*_distance;
		_materialChild = new List<Material>();
		_shader_transparent = Shader.Find("Transparent/VertexLit");
		_rendererChild = GetComponentsInChildren<Renderer>();
		Debug.Log("_rendererChild(" + _rendererChild.Length + ")");
		foreach ( Renderer child in _rendererChild )
		{
			Debug.Log( "renderer name: " + child.gameObject.name + string.Empty ); 
			// Renderer.materials returns per-renderer instances, so the tint leaves shared
			// materials unchanged.
			foreach ( Material mat in child.materials )
			{
				_materialChild.Add(mat);
				mat.shader = _shader_transparent;
				mat.color = _color;
				mat.SetColor("_Emission", _color);
			}
		}
		
		_camPosition = Camera.mainCamera.transform;
		_ghostPosition = transform;
	}
	
	void Update () 
	{
		float sqrdit = Vector3.SqrMagnitude(_ghostPosition.position-_camPosition.position);
		if ( sqrdit <= _squareDistance )
		{
			// Alpha is the squared-distance ratio, clamped to the range: with _distance 50, a
			// camera 25 units away gives 625/2500 = 0.25. Beyond _distance the alpha keeps its
			// last value.
			_color.a = Mathf.Clamp( sqrdit/_squareDistance, _alphaValueMin, _alphaValueMax );
		}
		
		foreach ( Material mat in _materialChild )
		{
			mat.color = _color;
		}
	}
}
