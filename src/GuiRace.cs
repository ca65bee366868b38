using UnityEngine;

public class GuiRace : GuiScreen
{
	/// <summary>
	/// END follows the three tracks, so it can serve as a count or as an end-of-range marker.
	/// </summary>
	public enum RACE{
		DESERT,
		JUNGLE,
		CITY,
		END,
	};
	
	public WidgetButton			_buttonCity;
	public WidgetButton			_buttonJungle;
	public WidgetButton			_buttonDesert;
	public WidgetButton			_buttonOK;
	public WidgetButton			_buttonBack;
	public WidgetMenuBanniere	_banniere;
	
	private FSMState 	_stateExit	= null;
	
	public int			_currentRace;
	
	
	//Pas de fonction héritée de MonoBehaviour pour les évènements, on les gère en interne.
	public event BaseEvent		evtOK;
	public event BaseEvent		evtBack;
	public delegate void RaceEvent(RACE race);
	public event RaceEvent		evtRace;
	
	//Appelé par l'interface ou le GuiManager.
	public void OnOK()
	{
		Debug.Log("GuiRace - OnOK");
		// The state switch comes before evtOK, so OKExit hides the widgets before any listener
		// reacts or loads another scene.
		ChangeStateTo(new FSMState(OKEnter));
		SendEvent(evtOK);
	}
	public void OnBack()
	{
		Debug.Log("GuiRace - OnBack");
		SendEvent(evtBack);
	}
	public void OnJungle()
	{
		Debug.Log("GuiRace - OnJungle");
		if (evtRace != null) evtRace(RACE.JUNGLE);
	}
	public void OnDesert()
	{
		Debug.Log("GuiRace - OnDesert");
		if (evtRace != null) evtRace(RACE.DESERT);
	}
	public void OnCity()
	{
		Debug.Log("GuiRace - OnCity");
		if (evtRace != null) evtRace(RACE.CITY);
	}
	
	protected override void Start()
	{
		//Donner la main au guiManager.
		base.Start();
		
		//Envoyit evt avec ready == true.
		SendReady();
		
		//Abonnement aux events BUTTONS.
		_buttonOK.evtClick		+= OnOK;
		_buttonBack.evtClick	+= OnBack;
		_buttonCity.evtClick	+= OnCity;
		_buttonJungle.evtClick	+= OnJungle;
		_buttonDesert.evtClick	+= OnDesert;
		
		//Etat de départ.
		HideAllWidget();
		
		//Faire le cast, sinon, comment est sensé savoir que ChangeStateTo prend un FSMState et non un void ?
		_stateCurrent = new FSMState(InitEnter);
	}
	
	//=>Enter : on montre tous les éléments.
	private void InitEnter()
	{
		_buttonOK.Show();
		_buttonBack.Show();
		_buttonCity.Show();
		_buttonJungle.Show();
		_buttonDesert.Show();
		_banniere.Show();
		
		// The string is passed as it stands and has to match a name the banner knows.
		_banniere.active("ButtonRace");
		
		
		Debug.Log(GameManager.Buggy);
		Debug.Log(GameManager.Accessory1);
		Debug.Log(GameManager.Accessory2);
		Debug.Log(GameManager.Accessory3);
		
		// Every time this screen opens, the track resets to JUNGLE, whatever was chosen before.
		GameManager.Track = RACE.JUNGLE;
		
		_stateCurrent 	= new FSMState(InitUpdate);
		// The exit slot holds InitUpdate, so leaving the init state runs an empty handler.
		_stateExit 		= new FSMState(InitUpdate);
	}
	private void InitUpdate()
	{
		//Attente du signal pour changer d'état.
	}
	private void InitExit()
	{
	}
	
	//=>Enter
	private void OKEnter()
	{
		//Changer d'état
		_stateCurrent 	= new FSMState(OKUpdate);
		_stateExit 		= new FSMState(OKExit);
	}
	private void OKUpdate()
	{
	}
	private void OKExit()
	{
		//On cache tous les éléments.
		HideAllWidget();
	}
	
	
	/// <summary>
	/// The banner is not hidden here, so it stays visible after OK.
	/// </summary>
	public void HideAllWidget()
	{
		_buttonOK.Hide();
		_buttonBack.Hide();
		_buttonCity.Hide();
		_buttonJungle.Hide();
		_buttonDesert.Hide();
	}
	
	private void ChangeStateTo(FSMState nextState)
	{
		if (_stateExit != null) _stateExit();
		_stateCurrent = nextState;
	}
	private void SendEvent(BaseEvent evt)
	{
		if (evt != null) evt();
	}
}
