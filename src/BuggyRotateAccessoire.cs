/*
 * Spins the buggy chosen earlier and steps through every on/off combination of its accessories.
 * Start reads the buggy type from GameManager, clears the accessory flags and sizes the cycle as 2
 * to the power _numberAccessory. NextBuggy and PrevBuggy move _currentCombination around that
 * cycle, and ActualizeAccessory turns the index into the three flags. DisplayBuggy then shows the
 * matching children and writes the result back to GameManager.
 */
using UnityEngine;

public class BuggyRotateAccessoire : MonoBehaviour {
	
	[SerializeField] private Buggydata _data;
	
	GameObject _buggy;
	int _combination;
	int _currentCombination;
	
	public bool _slideLeft;
	public bool _slideRight;
	
	bool _goOut;
	bool _goIn;
	
	Vector3 vectorInit;
	
	#region Methods_Behaviour

	void Start () {
		_data._buggy = GameManager.Buggy;
		_data._accessory1 = false;
		_data._accessory2 = false;
		_data._accessory3 = false;
		
		// Mathf.Pow returns a float that is cast to int. Three accessories give 8, which matches
		// ActualizeAccessory cases 1 to 8; indices above 8 hit no case and keep the last flags.
		_combination = (int)Mathf.Pow(2, _data._numberAccessory);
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
		
			// Only the idle spin exists here, and nothing in this class clears the slide flags, so
			// once SlideLeft or SlideRight is called the spin and the rigidbody hold stop.
			if(!_slideRight && !_slideLeft ){
			BuggyStop();
			this.transform.Rotate(Vector3.up * Time.deltaTime * 20, Space.Self);
		}
	}
	
	#endregion
	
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
			Debug.LogError("bad number of accessory");
			return false;
		}
	}
	
	public void NextBuggy(){
		// Wraps from the last combination back to 1; with _combination 8, index 8 becomes 1 (no
		// accessories).
		if(_currentCombination == _combination){
			_currentCombination = 1;
		}
		else{
			_currentCombination++;
		}
		ActualizeAccessory();
		DisplayBuggy();
	}
	public void PrevBuggy(){
		// Wraps from 1 up to _combination; with 8 combinations, 1 becomes 8 (all accessories on).
		if(_currentCombination == 1){
			_currentCombination = _combination;
		}
		else{
			_currentCombination--;
		}
		ActualizeAccessory();
		DisplayBuggy();
	}

	void ActualizeAccessory(){
		Debug.Log("_currentCombination = " + _currentCombination);
		// Same mapping as the turntable chooser: 1 none, 2 to 4 one accessory, 5 to 7 two, 8 all.
		switch(_currentCombination){
			case 1:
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
		// Hides the whole hierarchy and reactivates the root, so only the chosen model and its
		// flagged accessories end up active.
		this.gameObject.SetActiveRecursively(false);
		this.gameObject.active = true;
		
		_buggy = _data._prefabBuggy[(int)_data._buggy];
		_buggy.SetActiveRecursively(true);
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
		
		// Stores the current combination in GameManager so the choice outlasts this component.
		GameManager.Buggy = _data._buggy;
		GameManager.Accessory1 = _data._accessory1;
		GameManager.Accessory2 = _data._accessory2;
		GameManager.Accessory3 = _data._accessory3;
	}
	
	void BuggyStop(){
		// Zeroes both velocities every idle frame so physics does not move the spinning model.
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
