/*
 * Counts a length in seconds down with Time.deltaTime and raises start, tick, end and reset
 * events. It is a small state machine of delegates: ChangeStateTo runs the current exit delegate
 * and stores the target's Enter method, which the next Update call runs. Each Enter then replaces
 * itself with its Update method and sets its exit. The owner must call Update every frame for
 * anything to happen.
 */
using System;
using UnityEngine;

public class CountDown
{
	#region Constructor
	public CountDown(float length, bool isLooping = false)
	{
		_length = length;
		_loop = isLooping;
		_counter = _length;
		_tickCounter = 1;
		
		_stateCurrent = new FSMState(IdleEnter);
	}
	#endregion
	#region Event Management
	public void OnStart()
	{
		ChangeStateTo(new FSMState(CountDownEnter));	
	}
	
	/// <summary>
	/// Leaves the counter and tick timer as they are, so a later OnStart resumes from the remaining
	/// time, though it sends start and tick again.
	/// </summary>
	public void OnPause()
	{
		ChangeStateTo(new FSMState(IdleEnter));
	}
	
	public void OnReset()
	{
		Reset();
		ChangeStateTo(new FSMState(IdleEnter));
	}
	#endregion
	#region Private Methods
	public void Update()
	{
		if(_stateCurrent != null)
		{
			_stateCurrent();
		}
	}
	
	private void ChangeStateTo(FSMState nextState)
	{
		if(nextState!= null)
		{
			if(_stateExit != null)
			{
				_stateExit();
			}	
			
			_stateCurrent = nextState;
		}
	}
	
	private void SendEvent(BaseEvent evt)
	{
		if(evt != null)
		{
			evt();
		}
	}
	
	private void Reset()
	{
		_counter = _length;
		_tickCounter = 1;
		SendEvent(evtReset);
	}
	#endregion
	#region Properties
	public float Counter
	{
		get { return _counter; }
		set { }
	}
	#endregion
	#region Methods Idle State
	public void IdleEnter()
	{
		_stateCurrent = new FSMState(IdleUpdate);
		_stateExit = new FSMState(IdleExit);
	}
	
	public void IdleUpdate()
	{
		
	}
	
	public void IdleExit()
	{
		
	}
	#endregion
	#region Methods CountDown State
	public void CountDownEnter()
	{
		SendEvent(evtStart);
		SendEvent(evtTick);
		
		_stateCurrent = new FSMState(CountDownUpdate);
		_stateExit = new FSMState(CountDownExit);	
	}

	public void CountDownUpdate()
	{
		_counter -= Time.deltaTime;
		if(_counter <= 0)
		{
			if(_loop)
			{
				// Looping sends reset, then end through the exit, then start on the next Update.
				Reset();
				ChangeStateTo(new FSMState(CountDownEnter));
			}
			else
			{
				ChangeStateTo(new FSMState(IdleEnter));
			}
		}

		// This still runs in the frame the counter reaches zero, so a tick can follow the end
		// event.
		_tickCounter -= Time.deltaTime;
		if(_tickCounter <= 0)
		{
			_tickCounter = 1;
			SendEvent(evtTick);
		}
	}

	public void CountDownExit()
	{
		_stateExit = null;
		SendEvent(evtEnd);
	}
	#endregion
	#region Event Delegate
	public event BaseEvent evtStart;
	public event BaseEvent evtEnd;
	public event BaseEvent evtReset;
	public event BaseEvent evtTick;
	#endregion
	#region Attributes
	public float _length;
	public bool _loop;
	public float _tick;
	private float _counter;
	public float _tickCounter;
	private FSMState _stateCurrent;
	private FSMState _stateExit;
	#endregion
}
