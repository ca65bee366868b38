/*
 * Holds one static boost gauge shared by every instance and static caller; Start, addBoost and
 * setBoostValue all clamp it to 0–1.
 */
using UnityEngine;

public class BoostManager : MonoBehaviour
{
	[HideInInspector]
	public static float _boostValue;

	private void Start()
	{
		_boostValue = Mathf.Clamp(_boostValue, 0.0f, 1.0f);
	}

	public void addBoost(float valueBoost)
	{
		_boostValue = Mathf.Clamp(_boostValue + valueBoost, 0.0f, 1.0f);
	}

	public static float getBoostValue()
	{
		return _boostValue;
	}

	public static void setBoostValue(float f)
	{
		_boostValue = Mathf.Clamp(f, 0.0f, 1.0f);
	}
}
