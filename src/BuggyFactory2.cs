/*
 * A lazily created singleton holds two Buggydata settings, one for the player buggy and one for a
 * ghost, plus two placeholder objects. Callers first pass data through SetBuggydata and
 * SetGhostdata. GetBuggy and GetGhost then instantiate the chosen prefab once, cache it in a
 * static field and set three accessory children from the data's flags. ClearBuggy and ClearGhost
 * reset and destroy the cached object so the next Get builds a new one, and DeleteBuggy drops the
 * placeholders and the singleton.
 */
using UnityEngine;

// gèra la création de l'objet Joueur
// et la destruction
public class BuggyFactory2
{
    public GameObject _empty;
    public GameObject _emptyGhost;
    public Buggydata _data;
    private static int _getBuggyCallCount;
    /// <summary>
    /// Static, so the cached buggy is kept apart from the instance and is not cleared by
    /// DeleteBuggy.
    /// </summary>
    public static GameObject _buggy;
    public Buggydata _ghostData;
    public static GameObject _ghost;


    private BuggyFactory2() { }


    // esigleton
    private static BuggyFactory2 _instance = null;
    /// <summary>
    /// Creates both placeholder objects only on the first call after startup or after DeleteBuggy.
    /// </summary>
    public static BuggyFactory2 GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BuggyFactory2();
			_instance._empty = new GameObject("dynamiqueEmpty");
            
			_instance._emptyGhost = new GameObject("dynamiqueEmptyGhost");
			// Places the ghost placeholder 1000 units below the origin.
			_instance._emptyGhost.transform.position = Vector3.up*-1000;
        }
		

        return _instance;

    }

    public static void SetBuggydata(Buggydata data)
    {
        BuggyFactory2 factory = GetInstance();
        factory._data = data;
    }

    public static GameObject GetBuggy()
    {
        Debug.Log("GetBuggy - BuggyFactory2");
        _getBuggyCallCount++;
        BuggyFactory2 factory = GetInstance();

        // After DeleteBuggy the new instance has no data, so this returns null until SetBuggydata
        // runs again.
        if (factory._data != null)
        {
            if (_buggy == null)
            {
                _buggy = _instance._empty;
                // The enum value is the prefab index, so BUGGY2 takes _prefabBuggy[1] and the
                // array needs at least two entries. The copy spawns at the starting point's
                // position and rotation.
                _buggy = Object.Instantiate(factory._data._prefabBuggy[(int)factory._data._buggy], factory._data._startingPoint.position, factory._data._startingPoint.rotation) as GameObject;
                _buggy.SetActiveRecursively(true);
                _buggy.name = "dynamic_Buggy";


                // Turns off all three accessories first, then turns on only the flagged ones. Each
                // prefab needs children at Buggy/accessory1 to 3.
                _buggy.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(false);
                _buggy.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(false);
                _buggy.transform.FindChild("Buggy/accessory3").gameObject.SetActiveRecursively(false);
                if (factory._data._accessory1) _buggy.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(true);
                if (factory._data._accessory2) _buggy.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(true);
                if (factory._data._accessory3) _buggy.transform.FindChild("Buggy/accessory3").gameObject.SetActiveRecursively(true);
			}
            // Later calls return the cached object even if the data has changed since.
            return _buggy;
        }

        // Returns null quietly here, while GetGhost logs an error in the same case.
        return null;
    }


    public static void ClearBuggy()
    {
        if (_buggy != null)
        {
            Buggy buggy = _buggy.GetComponent<Buggy>();
            buggy.Reset();
            // Destroys the object at once, so any reference still held by callers sees a destroyed
            // object.
            Object.DestroyImmediate(_buggy);
            _buggy = null;
        }
    }

    public static void DeleteBuggy()
    {
        if (_instance != null)
        {
            Object.DestroyImmediate(_instance._empty);
            Object.DestroyImmediate(_instance._emptyGhost);
            _instance = null;
        }
    }


    public static void SetGhostdata(Buggydata data)
    {
        BuggyFactory2 factory = GetInstance();
        factory._ghostData = data;
    }

    public static GameObject GetGhost()
    {
        BuggyFactory2 factory = GetInstance();
        if (factory._ghostData != null)
        {
            if (_ghost == null)
            {
                _ghost = _instance._emptyGhost;
                // Unlike the buggy, the ghost spawns at the prefab's own transform and gets an
                // OpacityGhost component.
                _ghost = Object.Instantiate(factory._ghostData._prefabBuggy[(int)factory._ghostData._buggy]) as GameObject;
                _ghost.name = "dynamic_Ghost";
                _ghost.AddComponent<OpacityGhost>();

                _ghost.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(false);
                _ghost.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(false);
                _ghost.transform.FindChild("Buggy/accessory3").gameObject.SetActiveRecursively(false);
                if (factory._ghostData._accessory1) _ghost.transform.FindChild("Buggy/accessory1").gameObject.SetActiveRecursively(true);
                if (factory._ghostData._accessory2) _ghost.transform.FindChild("Buggy/accessory2").gameObject.SetActiveRecursively(true);
                if (factory._ghostData._accessory3) _ghost.transform.FindChild("Buggy/accessory3").gameObject.SetActiveRecursively(true);
            }
            return _ghost;
        }
        else
        {
            Debug.LogError("no ghost data");
            return null;
        }
    }

    public static void ClearGhost()
    {
        if (_ghost!= null)
        {
            Buggy buggy = _ghost.GetComponent<Buggy>();
            // Calls the Buggy component's Reset before destroying it, as ClearBuggy does.
            buggy.Reset();
            Object.DestroyImmediate(_ghost);
            _ghost = null;
        }
    }


}


[System.Serializable]
public class Buggydata
{
    public GameObject[] _prefabBuggy;
    public Transform _startingPoint;
    /// <summary>
    /// Cast to int to pick the entry in _prefabBuggy.
    /// </summary>
    public TYPEBUGGY _buggy;
    public bool _accessory1, _accessory2, _accessory3;
    public int _numberAccessory = 3;
	public enum TYPEBUGGY
	{
		BUGGY1=0,
		BUGGY2=1,
		BUGGY3=2
	}
}
