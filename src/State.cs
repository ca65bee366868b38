/*
 * Runs one event-driven state. Start queues Enter, so the next Update raises evtEnter and switches
 * to Run, which then raises evtUpdate on each later Update. Stop queues Exit, which raises evtExit
 * once and then leaves the state idle.
 */
using UnityEngine;

public class State
{
	public event StateEvent evtEnter;
	public event StateEvent evtUpdate;
	public event StateEvent evtExit;
	
	private FSMState _currentState = null;
	
	public void Update()
	{
		if(_currentState != null)
		{
			_currentState();
		}
	}
	
	public void Start()
	{	
		_currentState = Enter;
	}
	
	public void Stop()
	{
		_currentState = Exit;
	}
	
	protected void Enter()
	{
		if(evtEnter != null)
		{
			evtEnter(this);
		}
		_currentState = Run;
	}
	
	protected void Run()
	{
		if(evtUpdate != null)
		{
			evtUpdate(this);
		} 
	}
	
	protected void Exit()
	{
		if(evtExit != null)
		{
			evtExit(this);
		}
		_currentState = null;
	}		
}
