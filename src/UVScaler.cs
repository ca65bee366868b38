/*
 * Grows the texture scale of each listed material every frame and jumps back to the minimum once
 * it reaches the maximum, giving a repeating zoom.
 */
using UnityEngine;

public class UVScaler : MonoBehaviour {
	public Material[]	_materials;
	public Vector2 		uvScaleRate 	= new Vector2(1.0f, 1.0f);
	public float		_minScale		= 1;
	public float		_maxScale		= 2;
	public string 		textureName		= "_MainTex";
	private Vector2   	uvScale 		= Vector2.one;

	void Start() 
	{
		uvScale.x = Mathf.Clamp(uvScale.x, _minScale, _maxScale);
		uvScale.y = Mathf.Clamp(uvScale.y, _minScale, _maxScale);
	}

	void Update() 
	{
	}

	void LateUpdate()
	{
		uvScale.x += uvScaleRate.x * Time.deltaTime;
		uvScale.y += uvScaleRate.y * Time.deltaTime;

		uvScale.x = Mathf.Clamp(uvScale.x, _minScale, _maxScale);
		uvScale.y = Mathf.Clamp(uvScale.y, _minScale, _maxScale);
		// The clamp makes this exact comparison hit: with min 1, max 2 and rate 1, a scale of 1.99
		// plus 0.02 clamps to 2 and wraps to 1.
		if(uvScale.x == _maxScale)
			uvScale.x = _minScale;

		if(uvScale.y == _maxScale)
			uvScale.y = _minScale;

		foreach (Material m in _materials) { 
			m.SetTextureScale(textureName, uvScale); 
		}
	}
}
