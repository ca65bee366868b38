using UnityEngine;

/// <summary>
/// Loading screen: shows a title and a bar in its init state, and hides them when the play state
/// exits.
/// </summary>
public class GuiLoaderWeb : GuiScreen
{
	public GuiWidget _title;
	public WidgetBar _loadingBar;
	
	private FSMState 	_stateExit		= null;
	
	protected override void Start()
	{
		//Donner la main au guiManager.
		base.Start();
		
		//Envoyit evt avec ready == true.
		SendReady();
		
		//Etat de départ.
		HideAllWidget();
		
		//Faire le cast, sinon, comment est sensé savoir que ChangeStateTo prend un FSMState et non un void ?
		_stateCurrent = new FSMState(InitEnter);
	}
	
	//=>Enter : on montre tous les éléments.
	private void InitEnter()
	{
		_title.Show();
		_loadingBar.Show();
		
		_stateCurrent 	= new FSMState(InitUpdate);
		_stateExit 		= new FSMState(InitExit);
	}
	private void InitUpdate()
	{
		//Attente du signal pour changer d'état.
	}
	private void InitExit()
	{
	}
	
	//=>Enter
	private void PlayEnter()
	{
		//Changer d'état
		_stateCurrent 	= new FSMState(PlayUpdate);
		_stateExit 		= new FSMState(PlayExit);
	}
	private void PlayUpdate()
	{
	}
	private void PlayExit()
	{
		//On cache tous les éléments.
		HideAllWidget();
	}
	
	public void HideAllWidget()
	{
		_title.Hide();
		_loadingBar.Hide();
	}
	
	/// <summary>
	/// The current state's exit handler runs before the switch, so its cleanup happens before the
	/// next state's enter handler runs.
	/// </summary>
	private void ChangeStateTo(FSMState nextState)
	{
		if (_stateExit != null) _stateExit();
		_stateCurrent = nextState;
	}
	/// <summary>
	/// Invoking a null event would throw, so an event with no subscribers is skipped.
	/// </summary>
	private void SendEvent(BaseEvent evt)
	{
		if (evt != null) evt();
	}
}
