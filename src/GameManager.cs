/// <summary>
/// Holds the race choices (buggy type, track, three accessory flags, ghost id and ghost type) in
/// one shared data object behind a singleton that is created on first use. Every static property
/// first calls GetGameManager, so the data object exists before it is read or written.
/// DeleteGameManager clears both the singleton and the data, and the next property access builds a
/// fresh data object. CheckData tells whether the singleton currently exists.
/// </summary>
public class GameManager
{
	// GameManager variable.
	private static GameManagerData _game;
	
	// CONSTRUCTOR.
	private GameManager()
	{
		// The data object is static but is created only here, which is why each property goes
		// through GetGameManager first.
		_game = new GameManagerData();
	}
	
	// Static variable for instance of GameManager.
	private static GameManager _instance = null;
	public static GameManager GetGameManager()
	{
		if(_instance == null)
		{
			_instance = new GameManager();
		}
		return _instance;
	}
	
	public static Buggydata.TYPEBUGGY Buggy {
		get 
		{
			GameManager.GetGameManager();
			return _game._buggy;
		}
		set 
		{
			GameManager.GetGameManager();
			_game._buggy = value;
		}
	}
	
	public static GuiRace.RACE Track {
		get 
		{
			GameManager.GetGameManager();
			return _game._race;
		}
		set 
		{
			GameManager.GetGameManager();
			_game._race = value;
		}
	}
	
	public static bool Accessory1 {
		get 
		{
			GameManager.GetGameManager();
			return _game._accessory1;
		}
		set 
		{
			GameManager.GetGameManager();
			_game._accessory1 = value;
		}
	}
	
	public static bool Accessory2 {
		get 
		{
			GameManager.GetGameManager();
			return _game._accessory2;
		}
		set 
		{
			GameManager.GetGameManager();
			_game._accessory2 = value;
		}
	}
	
	public static bool Accessory3 {
		get 
		{
			GameManager.GetGameManager();
			return _game._accessory3;
		}
		set 
		{
			GameManager.GetGameManager();
			_game._accessory3 = value;
		}
	}
	
	public static string IdGhostFriend {
		get{
			GameManager.GetGameManager();
			return _game._idGhostFriend;
		}
		set{
			GameManager.GetGameManager();
			_game._idGhostFriend = value;
		}
	}
	
	public static string GhostType {
		get{
			GameManager.GetGameManager();
			return _game._ghostType;
		}
		set {
			GameManager.GetGameManager();
			_game._ghostType = value;
		}
	}
	
	public static bool CheckData()
	{
		// This is false before any access and after DeleteGameManager; reading or writing any
		// property makes it true again.
		if(_instance == null)
		{
			return false;
		}
		return true;
	}
	
	public static void DeleteGameManager()
	{
		_instance = null;
		_game = null;
	}
}
