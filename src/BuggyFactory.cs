/*
 * Instantiates one buggy prefab at a starting point in Awake, names it BuggyGameObject and turns
 * off accessory children by the chosen option, keeping the instance in a static field for
 * GetBuggy.
 */
using UnityEngine;

/// <summary>
/// Classe permettant la creation du Buggy (differentes visuel de modele)
/// </summary>
public class BuggyFactory : MonoBehaviour
{
	private enum TYPEBUGGY{
		BUGGY1,
		BUGGY2,
		BUGGY3,
	};
	
	private enum ACCESSORY{
		SIMPLE,
		AILERONS,
		PHARES,
		TOUT,
	};

	[SerializeField]
	private GameObject[]	_prefabBuggy;
	[SerializeField]
	private Transform		_startingPoint;
	[SerializeField]
	private TYPEBUGGY		_buggy;
	[SerializeField]
	private ACCESSORY		_accessory;


    //////////////////////////////////////////////////////////////////////////////
    // Singleton ?
    //////////////////////////////////////////////////////////////////////////////
    private	static	GameObject	_buggyGameObject = null;
	
	private void Awake()
	{
		// The enum order indexes the prefab array, BUGGY1 0 to BUGGY3 2, so the array needs an
		// entry at that index.
		_buggyGameObject 		= Instantiate(_prefabBuggy[(int)_buggy], _startingPoint.position, _startingPoint.rotation) as GameObject;
		_buggyGameObject.name 	= "BuggyGameObject";
		// SIMPLE disables both accessory children, AILERONS only accessory1, PHARES only
		// accessory2, and TOUT keeps both; each named child must exist under Buggy.
		switch (_accessory) {
		case ACCESSORY.SIMPLE:
				_buggyGameObject.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(false);
				_buggyGameObject.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(false);
			break;
		case ACCESSORY.AILERONS:
			_buggyGameObject.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(false);
			break;
		case ACCESSORY.PHARES:
			_buggyGameObject.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(false);
			break;
		case ACCESSORY.TOUT:
			break;
		default:
				Debug.LogWarning("Default case accessory");
				break;
		}
	}

	public static GameObject GetBuggy()
	{
		// Null until some BuggyFactory has run Awake; each Awake replaces the stored instance.
		return _buggyGameObject;
	}
	public static void Init(Buggydata data)
	{
		
	}
	
}
