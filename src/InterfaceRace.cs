/*
 * Runs the race selection screen as a per-frame state machine like the other Interface screens,
 * hooking the GUI's OK, Back and race choice on its first frame. OnRace stores the chosen track in
 * GameManager, checks one of the three track checkboxes and clears the others. OK and Back load
 * another scene.
 */
using UnityEngine;

public class InterfaceRace : MonoBehaviour 
{
	public event BaseEvent	evtInitStart;
	public event BaseEvent	evtInitEnd;
	public event BaseEvent	evtUpdateStart;
	public event BaseEvent	evtUpdateEnd;
	
	private FSMState 	_stateCurrent = null;
	private FSMState 	_stateExit = null;
	
	public GuiRace 				_gui;
	
	public void OnOK()
	{
		Debug.Log("onOK");
		
		Application.LoadLevel("4_instruction");
	}
	public void OnBack()
	{
		Debug.Log("onBack");
		
		Application.LoadLevel("2bis_accessoire");
	}
	public void OnRace(GuiRace.RACE race)
	{
		Debug.Log("onRace");
		// The track is stored before the checkboxes are touched, so it is set even when a checkbox
		// is missing.
		GameManager.Track = race;
		
		// Any of these may be null; each assignment below is guarded, so a button without a
		// checkbox is skipped.
		var cityCheckbox 	= _gui._buttonCity.checkbox;
		var junCheckbox 	= _gui._buttonJungle.checkbox;
		var desCheckbox 	= _gui._buttonDesert.checkbox;
		
		switch (race)
        {
	        case GuiRace.RACE.CITY:
				if (cityCheckbox != null) cityCheckbox.isChecked = true;
				if (junCheckbox != null) junCheckbox.isChecked = false;
                if (desCheckbox != null) desCheckbox.isChecked = false;
				
	            break;
	            
	        case GuiRace.RACE.DESERT:
				if (cityCheckbox != null) cityCheckbox.isChecked = false;
				if (junCheckbox != null) junCheckbox.isChecked = false;
                if (desCheckbox != null) desCheckbox.isChecked = true;
				
	            break;
	            
	        case GuiRace.RACE.JUNGLE:
                if (cityCheckbox != null) cityCheckbox.isChecked = false;
				if (junCheckbox != null) junCheckbox.isChecked = true;
                if (desCheckbox != null) desCheckbox.isChecked = false;
				
	            break;
	            
	        // Any other value, such as RACE.END, shows Jungle as checked while Track keeps the
	        // value passed in.
	        default:
                if (cityCheckbox != null) cityCheckbox.isChecked = false;
				if (junCheckbox != null) junCheckbox.isChecked = true;
                if (desCheckbox != null) desCheckbox.isChecked = false;
				
	            break;
	    }
	}
	
	// Use this for initialization
	void Start () 
	{
		_stateCurrent = new FSMState(InitEnter);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_stateCurrent != null) _stateCurrent();
	}
	
	void ChangeStateTo(FSMState nextState)
	{
		if (nextState != null)
		{
			// Running the stored exit first keeps evtInitEnd ahead of evtUpdateStart.
			if (_stateExit != null) _stateExit();
			_stateCurrent = nextState;
		}
	}
	
	void SendEvent(BaseEvent evt)
	{
		if (evt != null) evt();
	}
	
	void InitEnter()
	{
		Debug.Log("InitEnter");
		SendEvent(evtInitStart);
		
		_gui.evtOK 		+= OnOK;
		_gui.evtBack 	+= OnBack;
		// evtRace passes the RACE value straight to OnRace.
		_gui.evtRace 	+= OnRace;
		
		_stateCurrent	= new FSMState(InitUpdate);
		_stateExit 		= new FSMState(InitExit);
	}
	void InitUpdate()
	{
		ChangeStateTo(new FSMState(UpdateEnter));
	}
	void InitExit()
	{
		SendEvent(evtInitEnd);
	}
	
	void UpdateEnter()
	{
		Debug.Log("UpdateEnter");
		SendEvent(evtUpdateStart);
		
		_stateCurrent	= new FSMState(UpUpdate);
		_stateExit = new FSMState(UpdateExit);
	}
	void UpUpdate()
	{
	}
	void UpdateExit()
	{
		SendEvent(evtUpdateEnd);
	}
}
