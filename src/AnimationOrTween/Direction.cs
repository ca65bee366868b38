using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// The direction the animation will play if its factor is 0 or 1
/// </summary>

public enum Direction
{
	/// <summary>
	/// Toggle, at 0, plays the tween in the opposite direction to the last one.
	/// </summary>
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}
}
