using UnityEngine;

/// <summary>
/// Classe permettant de generer un boost sur la piste de course.
/// </summary>
public class Boost : MonoBehaviour
{
	/// <summary>
	/// Le delegate event est utiliser pour appeler la fonction augmentant la jauges de boost
	/// </summary>
	public event BoostEvent	_onBoost;

	[SerializeField]
	private float			_timeToRespawn = 5.0f;

	/// <summary>
	/// Valeur du boost
	/// </summary>
	public float		_boostValue;

	private BoostManager	_boostManager;
	private bool			_onTriggerEnter;			// Detect Buggy entre dans le trigger
	private float			_timerBoost;				// timer pour les phases d'attentes du boost
	private Collider		_collider;					// Le box colider du boost
	private MeshRenderer[]	_renderer;					// Le mesh du boost
	public AudioClip 		_bling;						// son de bling contenue dans le boost
	public float 			_blingVolume = 0.4f;		// volume du bling
	private AudioSource		_blingAudio;				// audio source

	private Transform		_trs;						// le transform
	private Vector3			_initialPosition;			// position initial de l'objet (pour faire les respawns)
	private Quaternion		_initialRotation;			// rotation initial de l'objet (pour faire les respawns)
	private GameObject		_targetToFollow;			// le gameobject cible que l'on va suivre
	private float			_scale;						// l'echelle de l'objet
	private FSMState		_stateCurrent;				// FSM que l'on utilisera pour controller l'objet boost
	private FSMState		_stateExit;					// FSM que l'on utilisera pour quitter un etat

	//////////////////////////////////////////////////////////////////////////////
	// Launch boost function
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Initialisation du boost.
	/// </summary>
	private void Start ()
	{
		// Clamp the boost value
		_boostValue	  = Mathf.Clamp(_boostValue, 0.0f, 1.0f);
		// -1 marks the timer as idle; IdleReSpawnEnter sets it to 0 to start counting and the
		// respawn puts it back to -1.
		_timerBoost   = -1;
		_collider	  = collider;
		_renderer	  = gameObject.GetComponentsInChildren<MeshRenderer>();
		// The AudioSource is added at runtime, so the clip and volume are read only once, here;
		// changing _bling or _blingVolume later has no effect.
		_blingAudio   = gameObject.AddComponent<AudioSource>();
 		_blingAudio.loop = false;
    	_blingAudio.playOnAwake = false;
    	_blingAudio.clip = _bling;
    	_blingAudio.volume = _blingVolume;

		_onTriggerEnter = false;
		_trs			= transform;
		// The spawn pose is captured once so that every respawn puts the pickup back at the same
		// place, even after it has flown toward the buggy.
		_initialPosition= _trs.position;
		_initialRotation= _trs.rotation;
		_scale			= 1.0f;
		
		// The FSM starts in InitEnter rather than subscribing here, so the parent BoostManager is
		// looked up on the first Update.
		_stateCurrent	= new FSMState(InitEnter);
	}
	
	/// <summary>
	/// Mise a jour de la FSM.
	/// </summary>
	private void Update ()
	{
		//FSM 
		if (_stateCurrent != null)
			_stateCurrent();
	}
	
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	private void OnTriggerEnter(Collider collision){
		// Only objects tagged "Player" count; the flag is read and cleared by IdleRoadUpdate or
		// FollowUpdate.
		if (collision.gameObject.tag == "Player"){
		_onTriggerEnter = true;
		_targetToFollow = collision.gameObject;
		}
	}

	/// <summary>
	/// Sets the timer boost.
	/// </summary>
	/// <param name='f'>
	/// F.
	/// </param>
	private void SetTimerBoost(float f)
	{
		_timerBoost = f;
	}

	/// <summary>
	/// Sets the visibility.
	/// </summary>
	/// <param name='visibility'>
	/// Visibility.
	/// </param>
	private void SetVisibility(bool visibility)
	{
		foreach (MeshRenderer meshRenderer in _renderer)
		{
			// The collider is switched together with the meshes, so a hidden pickup cannot be
			// triggered again while respawning. It is set inside the loop, so with no child
			// MeshRenderer the collider is never toggled.
			_collider.enabled   = visibility;
    		meshRenderer.enabled	= visibility;
		}
	}

	/// <summary>
	/// The exit handler of the state being left runs before the switch, and a null next state is
	/// ignored. Each Enter method replaces _stateExit with its own exit.
	/// </summary>
	private void ChangeStateTo(FSMState nextState)
	{
		if (nextState != null)
		{
			if (_stateExit != null)
			{
				_stateExit();
			}

			_stateCurrent = nextState;
		}
	}

	#region INIT

	/// <summary>
	/// This needs a parent carrying a BoostManager; without one, the subscription below throws on
	/// the first frame.
	/// </summary>
	private void InitEnter()
	{
		// Recuperer notre boost manager
		_boostManager = transform.parent.GetComponent<BoostManager>();
		// Inscrire son evenement
		_onBoost += _boostManager.addBoost;

		// On definit notre etat courant, ici notre update
		_stateCurrent = new FSMState(InitUpdate);
		// On definit notre etat de sortie sur notre exit
		_stateExit    = new FSMState(InitExit);
	}
	
	private void InitUpdate()
	{
		// On switch sur notre etat suivant
		ChangeStateTo(new FSMState(IdleRoadEnter));
	}

	private void InitExit()
	{
		
	}

	#endregion

	#region IDLEROAD

	private void IdleRoadEnter()
	{
		_stateCurrent = new FSMState(IdleRoadUpdate);
		_stateExit    = new FSMState(IdleRoadExit);
	}
	
	/// <summary>
	/// The flag is cleared before leaving, so the same touch does not also end the Follow state at
	/// once.
	/// </summary>
	private void IdleRoadUpdate()
	{
		// attendre que le buggy croise l'objet (trigger)
		if(_onTriggerEnter){
			_onTriggerEnter = false;
			ChangeStateTo(new FSMState(FollowEnter));
		}
	}
	
	private void IdleRoadExit()
	{
		
	}
	#endregion

	#region IDLERESPAWN
	
	private void IdleReSpawnEnter()
	{
		//mettre le timer a 0
		_timerBoost = 0.0f;
		//mettre le mesh invisible
		SetVisibility(false);
		
		_stateCurrent = new FSMState(IdleReSpawnUpdate);
		_stateExit    = new FSMState(IdleReSpawnExit);
	}
	
	private void IdleReSpawnUpdate()
	{
		// With _timeToRespawn = 5 at 60 fps, the pickup reappears after about 300 frames.
		_timerBoost = _timerBoost + Time.deltaTime;
		// attendre x secondes pour
		if(_timerBoost >= _timeToRespawn){
			_trs.position = _initialPosition;
			_trs.rotation = _initialRotation;
			_trs.localScale = Vector3.one;
			// The next pickup flies to the buggy from full scale again.
			_scale = 1.0f;
			//remettre le mesh visible
			SetVisibility(true);
			_timerBoost = -1.0f;
			// avoir test de temps
			ChangeStateTo(new FSMState(IdleRoadEnter));
		}
	}
	
	private void IdleReSpawnExit()
	{
	}
	#endregion

	#region FOLLOW


	/// <summary>
	/// Boost Follow.
	/// </summary>
	private void FollowEnter()
	{
		// The gauge is credited once, on entering Follow, before the pickup starts flying to the
		// buggy; the manager clamps the sum to 1.
		_blingAudio.Play();
		if (_onBoost != null)
			_onBoost(_boostValue);
		
		//utilisation du "Event" onBoost pour incrementer le boost	
		_stateCurrent = new FSMState(FollowUpdate);
		_stateExit    = new FSMState(FollowExit);

	}
	
	private void FollowUpdate()
	{	
		Vector3 stock = Vector3.one;
		//a utilisee pour suivre le gameObject
		if(_targetToFollow != null){
			stock = _targetToFollow.transform.position - _trs.position; 
			// Each frame moves a deltaTime fraction of the gap plus one unit toward the target, so
			// the distance shrinks quickly.
			_trs.position  = _trs.position + stock * (1f/*speed*/ * Time.deltaTime) + (stock.normalized);
			
			// The scale falls by 2 per second from 1 to the 0.25 floor, which takes about 0.375 s;
			// reaching the floor ends the follow.
			_scale -= 2 * Time.deltaTime;
			_scale = Mathf.Clamp(_scale, 0.25f, 1.0f);
			Vector3 dummyScale = _trs.localScale;
			dummyScale.x = _scale;
			dummyScale.y = _scale;
			dummyScale.z = _scale;
			_trs.localScale = dummyScale;
		}
		// Follow ends on a second trigger, at the minimum scale, or within 1 unit of the target.
		// With no target, stock stays Vector3.one (sqrMagnitude 3), so only the first two
		// conditions apply.
		if(_onTriggerEnter || _scale == 0.25f || stock.sqrMagnitude < 1.0f){
			_onTriggerEnter = false;
			_targetToFollow = null;
			
			ChangeStateTo(new FSMState(IdleReSpawnEnter));
		}
	}
	
	private void FollowExit()
	{
	
	}

	#endregion
}
