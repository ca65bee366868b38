/*
 * Tracks a lap through an ordered list of trigger checkpoints, subscribing to each one's crossing
 * event at Start. A crossing of the next expected checkpoint advances the index and raises
 * _checkpointPast. Crossing the first checkpoint after the last raises _turn for a finished lap.
 * Any other crossing raises _repo with the transform of the last valid checkpoint so a listener
 * can put the car back there.
 */
using UnityEngine;


public class CheckPointManager : MonoBehaviour
{
#region Variables
    [SerializeField]
    public CheckPoint[] _listCheckPoint;

    private int _currentCheckPoint;
#endregion
#region Life cycle
    void Start()
    {
        // -1 means no checkpoint counts yet; only the first one in the list can start the
        // sequence.
        _currentCheckPoint = -1;

        foreach(CheckPoint item in _listCheckPoint)
        {
            item._onCheckPoint += new CheckPointEvent(CheckPointCrossed);
        }
    }
	
    public void reset()
    {
		_currentCheckPoint = -1;
    }

    void CheckPointCrossed(CheckPoint checkPoint)
    {
        if(_currentCheckPoint == -1)
        {
            // Checkpoints are matched by world position, not by reference, so two checkpoints at
            // the same position count as the same one.
            if(checkPoint.transform.position == _listCheckPoint[0].transform.position)
            {
                _currentCheckPoint++;
            }
            else
            {
                if(_repo != null)
                {
                    _repo(_listCheckPoint[0].transform);
                }
            }
        }
        else if(_currentCheckPoint + 1 < _listCheckPoint.Length &&
            checkPoint.transform.position == _listCheckPoint[_currentCheckPoint + 1].transform.position)
        {
            _currentCheckPoint++;
            if(_checkpointPast != null)
            {
                _checkpointPast();
            }
        }
        else if(_currentCheckPoint == _listCheckPoint.Length - 1 && 
            checkPoint.transform.position == _listCheckPoint[0].transform.position)
        {
            _currentCheckPoint = 0;
            if(_turn != null)
            {
                _turn();
            }
            if(_checkpointPast != null)
            {
                _checkpointPast();
            }
        }
        else
        {
            // Re-entering the checkpoint just reached is ignored. With three checkpoints and the
            // index at 2, crossing checkpoint 1 repositions the car to checkpoint 2, while
            // crossing checkpoint 0 is caught by the branch above as a new lap.
            if(checkPoint.transform.position == _listCheckPoint[_currentCheckPoint].transform.position)
            {
                return;
            }
            if(_repo != null)
            {
                _repo(_listCheckPoint[_currentCheckPoint].transform);
            }
        }
    }
	
	public Transform CurrentCheckPoint()
	{
		if(_currentCheckPoint == -1)
		{
			return _listCheckPoint[0].transform;
		}
		return _listCheckPoint[_currentCheckPoint].transform;
	}
	
	public CheckPoint NextCheckPoint()
	{
		if(_currentCheckPoint == _listCheckPoint.Length - 1)
		{
			return null;
		}
		return _listCheckPoint[_currentCheckPoint + 1];
	}
#endregion
#region Events
    public event TurnEvent _turn;
    public event RepositioningEvent _repo;
    public event CheckPoint_Past _checkpointPast;
#endregion
}
