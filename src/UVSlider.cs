/*
 * Scrolls the texture offset of each listed material by uvAnimationRate per second and restores
 * each material's saved offset when disabled.
 */
using UnityEngine;

public class UVSlider : MonoBehaviour {
	public Material[]	_materials;
	private Vector2[]	_backupTextureOffset; 
	public Vector2 		uvAnimationRate = new Vector2( 0.0f, 1.0f );
	public string 		textureName = "_MainTex";
	private Vector2   	uvOffset 		= Vector2.zero;

	void Start () {
		_backupTextureOffset = new Vector2[_materials.Length];  
		for(int i=0; i < _materials.Length; i++) {
			// Offsets are saved by index so that OnDisable can put each material back.
			_backupTextureOffset[i] = _materials[i].GetTextureOffset(textureName);
		}
	}

	void Update() 
	{
	}

	void LateUpdate()
	{
		// The offset accumulates without wrapping and starts from zero rather than from the saved
		// offsets.
		uvOffset += (uvAnimationRate * Time.deltaTime);
		foreach (Material m in _materials) { 
			m.SetTextureOffset(textureName, uvOffset); 
			}
	}
		
	void OnDisable () {	
		for(int i=0; i < _materials.Length; i++) {
			_materials[i].SetTextureOffset(textureName, _backupTextureOffset[i]);
		}
	}
}
