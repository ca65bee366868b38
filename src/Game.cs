/*
 * Runs the game flow as a state machine of delegates with init, pre-race, race, post-race, pause
 * and end-menu states. Update calls whatever delegate _currentState holds, and each Enter method
 * replaces itself with its Update method, so it runs once. Each Exit method commits the state
 * queued in _nextState, if any, and clears the queue.
 */
using UnityEngine;

public class Game : MonoBehaviour {

    #region Variables

    private FSMState _currentState;
    private FSMState _nextState;

    #endregion

    #region Life cicle

    // Use this for initialization
    void Start () {
        // The machine starts in init; InitEnter runs on the first Update and swaps in InitUpdate.
        _currentState = new FSMState(InitEnter);
        _nextState = null;
	}
	
	// Update is called once per frame
	void Update () {
        if(_currentState != null)
        {
            _currentState();
        }
	}

    #endregion

    #region State Managemente

    void ChangeState()
    {
        // With nothing queued the current state stays, so an Exit call does nothing. Queue an
        // Enter method rather than an Update method so the new state's setup runs.
        if(_nextState != null)
        {
            _currentState = _nextState;
            _nextState = null;
        }
    }

    #endregion

    #region InitState

    void InitEnter()
    {
        _currentState = new FSMState(InitUpdate);
    }

    void InitUpdate()
    {

    }

    void InitExit()
    {
        ChangeState();
    }

    #endregion

    #region PreRace State

    void PreRaceEnter()
    {
        _currentState = new FSMState(PreRaceUpdate);
    }

    void PreRaceUpdate()
    {

    }

    void PreRaceExit()
    {
        ChangeState();
    }

    #endregion

    #region Race State

    void RaceEnter()
    {
        _currentState = new FSMState(RaceUpdate);
    }

    void RaceUpdate()
    {

    }

    void RaceExit()
    {
        ChangeState();
    }

    #endregion

    #region PostRace State

    void PostRaceEnter()
    {
        _currentState = new FSMState(PostRaceUpdate);
    }

    void PostRaceUpdate()
    {

    }

    void PostRaceExit()
    {
        ChangeState();
    }

    #endregion

    #region Pause State

    void PauseEnter()
    {
        _currentState = new FSMState(PauseUpdate);
    }

    void PauseUpdate()
    {

    }

    void PauseExit()
    {
        ChangeState();
    }

    #endregion

    #region MenuEnd State

    void MenuEndEnter()
    {
        _currentState = new FSMState(MenuEndUpdate);
    }

    void MenuEndUpdate()
    {

    }

    void MenuEndExit()
    {
        ChangeState();
    }

    #endregion
}
