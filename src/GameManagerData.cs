/// <summary>
/// The race setup GameManager keeps between scenes. The strings start empty, as RaceTimeTrial
/// calls Replace on the ghost type.
/// </summary>
public class GameManagerData
{
	#region Variables
	public Buggydata.TYPEBUGGY	_buggy;
	public GuiRace.RACE			_race;
	public bool					_accessory1;
	public bool					_accessory2;
	public bool					_accessory3;
	public string				_idGhostFriend = string.Empty;
	public string				_ghostType = string.Empty;
	#endregion
}
