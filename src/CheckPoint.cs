using UnityEngine;


/// <summary>
/// Trigger volume that reports a Player-tagged collider entering it through _onCheckPoint.
/// </summary>
public class CheckPoint : MonoBehaviour
{
#region Methods
    void start()
    {
        _isCrossed = false;
    }

    void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            //carro passou pelo checkpoint, vou guardar esse estado pq deve ser crossado em ordem
            _isCrossed = true;
            // The flag is set before listeners run, so they already see IsCrossed() as true.
            if(_onCheckPoint != null)
            {
                _onCheckPoint(this);
            }
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            //player saiu do checkpoint, logo, nao cruzou mais
            _isCrossed = false;
        }
    }
#endregion
#region Public Methods
    /// <summary>
    /// True only while a Player-tagged collider is inside the trigger, because leaving it clears
    /// the flag.
    /// </summary>
    public bool IsCrossed()
    {
        return _isCrossed;
    }
#endregion
#region Events
    public event CheckPointEvent _onCheckPoint;
#endregion
#region Attributes
    private bool _isCrossed;
    [HideInInspector]
    public float _percent;
#endregion
}
