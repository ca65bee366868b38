/*
 * Declares global delegate types used as event and callback signatures; some take no argument,
 * others carry one value such as a float, GameObject, Transform, Vector3 or string dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void AnimIntroEnd();
public delegate void BaseEvent();
public delegate void BoostEvent(float boostValue);
public delegate void CameraIntroFade();
public delegate void CameraOnBuggy(GameObject buggy);
public delegate void CarCanDriving();
public delegate void CarIsFlipped();
public delegate void CheckPointEvent(CheckPoint checkpoint);
public delegate void CheckPoint_Past();
/// <summary>
/// Signature of the state methods that the Interface screens store and invoke each frame.
/// </summary>
public delegate void FSMState();
public delegate void FloatEvent(float f);
public delegate void GameEvent();
public delegate void GameObjectEvent(GameObject go);
public delegate void ReceivedEvent(Dictionary<string, string> data);
public delegate void RepositioningEvent(Transform transf);
public delegate void StateEvent(State state);
public delegate void TurnEvent();
public delegate void Warning();
public delegate void WrongDirection();
public delegate void gestureEvent(Vector3 v3);
