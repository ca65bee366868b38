using UnityEngine;

// classe chargée d'initialiser la factory Player avec le jouerData de l'objet
public class BuggySetup : MonoBehaviour
{

    public Buggydata _data;
    public GameObject _buggy;

    /// <summary>
    /// Saved choices replace inspector values only when CheckData passes; player and ghost share
    /// this same data object.
    /// </summary>
    void Awake()
    {
        if (GameManager.CheckData())
        {
            _data._buggy = GameManager.Buggy;
            _data._accessory1 = GameManager.Accessory1;
            _data._accessory2 = GameManager.Accessory2;
            _data._accessory3 = GameManager.Accessory3;
        }

        BuggyFactory2.SetBuggydata(_data);
        BuggyFactory2.SetGhostdata(_data);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
