/*
 * Drives a turntable preview for choosing a buggy. While idle, the holder spins and the shown
 * buggy's rigidbody is held still. A call to SlideLeft or SlideRight starts a carousel move that
 * Update runs in two phases. In the first phase the holder flies off one side, jumps to the
 * opposite side while NextBuggy or PrevBuggy swaps the model, and then flies back to its starting
 * point. DisplayBuggy rebuilds which prefab and accessory children are active from the serialized
 * Buggydata object and copies the choice to GameManager.
 */
using UnityEngine;

public class BuggyRotate : MonoBehaviour {

	[SerializeField] private Buggydata _data;
	
	GameObject _buggy;
	/// <summary>
	/// _combination is fixed at 1 in Start, so PrevBuggy resets _currentCombination to 1 just as
	/// NextBuggy does, and every buggy switch clears the accessories through ActualizeAccessory
	/// case 1.
	/// </summary>
	int _combination;
	int _currentCombination;
	
	/// <summary>
	/// These are set by the UI handlers and cleared by Update once the slide back in finishes;
	/// while either is set, the idle spin and the rigidbody hold stop.
	/// </summary>
	public bool _slideLeft;
	public bool _slideRight;
	
	bool _goOut;
	bool _goIn;
	
	/// <summary>
	/// Resting position captured in Start; slides jump using its y and z and end by snapping back
	/// onto it.
	/// </summary>
	Vector3 vectorInit;
	
	#region Methods_Behaviour

	void Start () {
		_data._buggy = Buggydata.TYPEBUGGY.BUGGY1;
		_data._accessory1 = false;
		_data._accessory2 = false;
		_data._accessory3 = false;
		
		_combination = 1;
		_currentCombination = 1;
		
		_slideLeft = false;
		_slideRight = false;	
		_goIn= false;
		_goOut = false;
		
		vectorInit = transform.position;
		
		_data._startingPoint = _data._prefabBuggy[(int)_data._buggy].transform;
		
 		DisplayBuggy();
		
	}
	
	void Update () {
		
		// Idle: rotate 20 degrees per second about the local up axis; multiplying by
		// Time.deltaTime keeps the speed independent of frame rate.
		if(!_slideRight && !_slideLeft ){
			BuggyStop();
			this.transform.Rotate(Vector3.up * Time.deltaTime * 20, Space.Self);
		}
		
		else if(_slideRight){
			
			// Out phase: move right at 50 units per second until x reaches 10 (about 0.2 s from
			// x=0), then wrap to x=-10 and load the previous buggy while it is off to the side.
			if(_goOut){
				if(transform.position.x >= 10.0f){
					this.transform.position = new Vector3(-10, vectorInit.y, vectorInit.z);
					PrevBuggy();
					_goOut = false;
					_goIn = true;
				}
				else
					transform.Translate( Vector3.right * Time.deltaTime * 50  , Space.World);
			}
			else if(_goIn){
				// In phase: keep moving right from -10 until x reaches 0, then snap exactly to
				// vectorInit so the last frame's overshoot is removed and the slide ends.
				if(transform.position.x >= 0.0f){
					this.transform.position = vectorInit;
					_slideRight = false;
					_goOut = false;	
					_goIn = false;
				}
				else
					transform.Translate( Vector3.right * Time.deltaTime * 50  , Space.World);
			}
			else{
				// The first frame of a slide only arms the out phase; movement starts on the next
				// frame.
				_goOut = true;
			}
				
			
		}
		else if(_slideLeft){
			
			// Mirror of the right slide: move left past -10, wrap to +10 and load the next buggy.
			if(_goOut){
				if(transform.position.x <= -10.0f){
					this.transform.position = new Vector3(10, vectorInit.y, vectorInit.z);
					NextBuggy();
					_goOut = false;
					_goIn = true;
				}
				else
					transform.Translate( Vector3.right * -1 * Time.deltaTime * 50  , Space.World);
			}
			else if(_goIn){
				if(transform.position.x <= 0.0f){
					this.transform.position = vectorInit;
					_slideLeft = false;	
					_goOut = false;	
					_goIn = false;
				}
				else
					transform.Translate( Vector3.right * -1 * Time.deltaTime * 50  , Space.World);
			}
			else{
				_goOut = true;
			}
				
		}
	}
	
	#endregion
	
	/// <summary>
	/// Numbers other than 1 to 3 are ignored without any message.
	/// </summary>
	void setAccessory(int number, bool active){
		if(number == 1){
			_data._accessory1 = active;
		}
		else if(number == 2){
			_data._accessory2 = active;
		}
		else if(number == 3){
			_data._accessory3 = active;
		}
	}
	
	bool getAccessory(int number){
		if(number == 1){
			return _data._accessory1;
		}
		else if(number == 2){
			return _data._accessory2;
		}
		else if(number == 3){
			return _data._accessory3;
		}
		else{
			// Unlike setAccessory, an out-of-range number is logged as an error and reads as
			// false.
			Debug.LogError("bad number of accessory");
			return false;
		}
	}
	
	public void NextBuggy(){
		// The enum value doubles as an index into _prefabBuggy, so the last index wraps back to
		// BUGGY1; with 3 prefabs, value 2 becomes BUGGY1.
		if(_data._buggy == (Buggydata.TYPEBUGGY)(_data._prefabBuggy.Length -1)){
			_data._buggy = Buggydata.TYPEBUGGY.BUGGY1;
			_currentCombination = 1;
		}
		else{
			_data._buggy++;
			_currentCombination = 1;
		}
		ActualizeAccessory();
		DisplayBuggy();
	}
	public void PrevBuggy(){
		// Wraps the first buggy around to the last prefab index.
		if(_data._buggy == 0){
			_data._buggy = (Buggydata.TYPEBUGGY)(_data._prefabBuggy.Length-1);
			_currentCombination = _combination;
		}
		else{
			_data._buggy--;
			_currentCombination = _combination;
		}
		ActualizeAccessory();
		DisplayBuggy();
	}

	void ActualizeAccessory(){
		Debug.Log("_currentCombination = " + _currentCombination);
		// Combinations 1 to 8 encode the three accessory flags: 1 is none, 2 to 4 a single
		// accessory, 5 to 7 a pair, 8 all; any other value leaves the flags unchanged.
		switch(_currentCombination){
			case 1:
				// Goes through setAccessory for 1 to _numberAccessory, so accessories above that
				// count keep their previous flag.
				for(int i = 1; i <= _data._numberAccessory; ++i)
					setAccessory(i, false);
				break;
			case 2:
				_data._accessory1 = true;
				_data._accessory2 = false;
				_data._accessory3 = false;
				break;
			case 3:
				_data._accessory1 = false;
				_data._accessory2 = true;
				_data._accessory3 = false;
				break;
			case 4:
				_data._accessory1 = false;
				_data._accessory2 = false;
				_data._accessory3 = true;
				break;
			case 5:
				_data._accessory1 = true;
				_data._accessory2 = true;
				_data._accessory3 = false;
				break;
			case 6:
				_data._accessory1 = true;
				_data._accessory2 = false;
				_data._accessory3 = true;
				break;
			case 7:
				_data._accessory1 = false;
				_data._accessory2 = true;
				_data._accessory3 = true;
				break;
			case 8:
				for(int i = 1; i <= _data._numberAccessory; ++i)
					setAccessory(i, true);
				break;
		}
	}

	void DisplayBuggy(){
		// Deactivating this object's whole hierarchy and then reactivating only the root hides
		// every model shown before the chosen one is turned on.
		this.gameObject.SetActiveRecursively(false);
		this.gameObject.active = true;
		
		_buggy = _data._prefabBuggy[(int)_data._buggy];
		_buggy.SetActiveRecursively(true);
		// All three accessory children are switched off first so that only the flagged ones show;
		// these paths must exist under every prefab, because the FindChild result is used without
		// a null check.
		_buggy.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(false);
		_buggy.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(false);
		_buggy.transform.FindChild("Buggy/accessory3").gameObject.SetActiveRecursively(false);
		
		if(_data._accessory1){
			Debug.Log ("Buggy/accessory1");
			_buggy.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(true);
		}
		if(_data._accessory2){
			Debug.Log ("Buggy/accessory2");
			_buggy.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(true);
		}
		if(_data._accessory3){
			Debug.Log ("Buggy/accessory3");
			_buggy.transform.FindChild("Buggy/accessory3").gameObject.SetActiveRecursively(true);
		}
		
		// Publishes the selection to GameManager's static fields so other components can read it
		// back, as BuggyRotateAccessoire does in its Start.
		GameManager.Buggy = _data._buggy;
		GameManager.Accessory1 = _data._accessory1;
		GameManager.Accessory2 = _data._accessory2;
		GameManager.Accessory3 = _data._accessory3;
	}
	
	void BuggyStop(){
		// _buggy is only assigned in DisplayBuggy, so the check covers a missing model; zeroing
		// both velocities each idle frame keeps physics from drifting it while the holder turns.
		if(_buggy != null){
			_buggy.rigidbody.velocity = Vector3.zero;
			_buggy.rigidbody.angularVelocity = Vector3.zero;
		}
	}
	
	public void desactiveBuggy(){
		this.gameObject.SetActiveRecursively(false);
	}
	
	#region Methods_Event_UI
	
	public void SlideLeft(){
		_slideLeft =true;
	}
	public void SlideRight(){
		_slideRight=true;
	}
	
	#endregion
}
