using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// What happens if the tween is disabled when the tweening animation starts.
/// </summary>

public enum EnableCondition
{
	/// <summary>
	/// DoNothing leaves a disabled tween disabled. EnableThenPlay enables it first and then plays
	/// it.
	/// </summary>
	DoNothing,
	EnableThenPlay,
}
}
