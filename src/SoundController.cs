using UnityEngine;

/// <summary>
/// The buggy's sounds, played through AudioSources it adds on the buggy: crash (at the given
/// strength as volume), boost loop, 3-2-1 countdown, checkpoint passed or missed.
/// </summary>
public class SoundController : MonoBehaviour
{
	#region Variables
	public AudioClip	_crash;
	public AudioClip	_boost;
	public AudioClip	_decompte321;
	public AudioClip	_checkPointOk;
	public AudioClip	_checkPointFailed;
	
	private AudioSource	_crashSource;
	private AudioSource	_boostSource;
	private AudioSource	_decompteSource;
	private AudioSource	_checkPointSource;
	#endregion
	
	#region Unity methods
	void Awake()
	{
		_crashSource		= gameObject.AddComponent<AudioSource>();
		_boostSource		= gameObject.AddComponent<AudioSource>();
		_decompteSource		= gameObject.AddComponent<AudioSource>();
		_checkPointSource	= gameObject.AddComponent<AudioSource>();
		_boostSource.loop	= true;
	}
	#endregion
	
	#region APIs
	public void Crash(float strength)
	{
		Play(_crashSource, _crash, strength);
	}
	
	/// <summary>
	/// Buggy starts the loop once a press and stops it when the fingers lift or the gauge is empty;
	/// the loop only starts when it is not playing already.
	/// </summary>
	public void SoundBoost(bool on)
	{
		if (!on)
			_boostSource.Stop();
		else if (!_boostSource.isPlaying)
			Play(_boostSource, _boost, 1.0f);
	}
	
	public void SoundDecompte321()
	{
		Play(_decompteSource, _decompte321, 1.0f);
	}
	
	public void SoundCheckPoint(bool ok)
	{
		Play(_checkPointSource, ok ? _checkPointOk : _checkPointFailed, 1.0f);
	}
	#endregion
	
	#region Private methods
	private void Play(AudioSource source, AudioClip clip, float volume)
	{
		source.clip = clip;
		source.volume = volume;
		source.Play();
	}
	#endregion
}
