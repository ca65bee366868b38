using UnityEngine;

public class UVScaler : MonoBehaviour {
	public Material[]	_materials;
	public Vector2 		uvScaleRate 	= new Vector2(1.0f, 1.0f);
	public float		_minScale		= 1;
	public float		_maxScale		= 2;
	public string 		textureName		= "_MainTex";
	private Vector2   	uvOffset 		= Vector2.one;

	void Start() 
	{
		// Pulls the starting value of 1 into the min–max range before the first frame.
		uvOffset.x = Mathf.Clamp(uvOffset.x, _minScale, _maxScale);
		uvOffset.y = Mathf.Clamp(uvOffset.y, _minScale, _maxScale);
	}

	void Update() 
	{
	}

	void LateUpdate()
	{
		uvOffset.x += uvScaleRate.x * Time.deltaTime;
		uvOffset.y += uvScaleRate.y * Time.deltaTime;

		uvOffset.x = Mathf.Clamp(uvOffset.x, _minScale, _maxScale);
		uvOffset.y = Mathf.Clamp(uvOffset.y, _minScale, _maxScale);
		// Reaching the max wraps back to the min, so the scale climbs from min to max and repeats.
		if(uvOffset.x == _maxScale)
			uvOffset.x = _minScale;

		if(uvOffset.y == _maxScale)
			uvOffset.y = _minScale;

		foreach (Material m in _materials) { 
			m.SetTextureScale(textureName, uvOffset); 
		}
	}
}
