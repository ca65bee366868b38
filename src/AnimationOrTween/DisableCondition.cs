using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// What happens to the tweening animation if it reaches the end and the tween is disabled.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// The sign matches Direction: -1 for reverse, 1 for forward, and 0 to never disable.
	/// </summary>
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}
}
