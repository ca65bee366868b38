/*
 * At start, picks a quality level name from the device's core count and graphics memory and
 * retunes the filtering of every loaded texture to match. It then looks up that name among the
 * project's quality levels and applies it. QualityName exposes the chosen name afterwards.
 */
using UnityEngine;

public class PlatformSettings : MonoBehaviour
{
	private int _qualityID = 0;
	private string _qualityName = string.Empty;
	
	private void Start ()
	{
		_qualityName = string.Empty;
		DefineQualityName();
		GetQualityID();
		
		// The true flag applies expensive changes such as anti-aliasing at once; unused assets are
		// released afterwards.
		QualitySettings.SetQualityLevel(_qualityID,true);
		Resources.UnloadUnusedAssets();
	}
	
	private void Update ()
	{
		
	}
	
	private void DefineQualityName()
	{
		// Example: 4 cores with 1024 MB give "mobile", while 2 cores with exactly 512 MB give
		// "mobileLow", because the memory test is strict.
		_qualityName = "mobileLow";
		
		// When is an high platform ?
		if(SystemInfo.processorCount >= 2 && SystemInfo.graphicsMemorySize > 512)
		{
			_qualityName = "mobile";
			MobileTextureSetting();
		}
		else
		{
			MobileLowTextureSetting();	
		}
	}
		
	private void GetQualityID()
	{
		string[] tabQualityLevel = QualitySettings.names;
		string qName = string.Empty;
	
		for(int i = 0; i < tabQualityLevel.Length;++i)
		{
		  	qName = tabQualityLevel[i];
		  	// The match is exact and case-sensitive. With no match _qualityID keeps its previous
		  	// value, 0 at first; with duplicate names the last matching index wins.
		  	if(qName == _qualityName)
		  	{
		   		_qualityID = i;
			}
		}
	}
	
	private void DesktopTextureSetting()
	{
		Texture[] objs = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		foreach(Texture t in objs)
        {
			t.anisoLevel = 9; 
			t.filterMode = FilterMode.Trilinear;
			t.mipMapBias = -0.5f;
		}	
	}
	
	private void MobileHighTextureSetting()
	{
		Texture[] objs = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		foreach(Texture t in objs)
        {
			t.anisoLevel = 2;
			t.filterMode = FilterMode.Bilinear;
			t.mipMapBias = 0f;
		}	
	}
	
	private void MobileTextureSetting()
	{
		Texture[] objs = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		foreach(Texture t in objs)
        {
			t.anisoLevel = 0;
			t.filterMode = FilterMode.Bilinear;
			t.mipMapBias = 0.5f;
		}
	}
	
	private void MobileLowTextureSetting()
	{
		Texture[] objs = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		foreach(Texture t in objs)
        {
			t.anisoLevel = 0;
			t.filterMode = FilterMode.Bilinear;
			t.mipMapBias = 1f;
		}
	}
	
	public string QualityName
	{
		get{return _qualityName;}	
	}
}
