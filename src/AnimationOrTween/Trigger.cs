using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// The situation under which the tween's Play function will be executed.
/// </summary>

public enum Trigger
{
	/// <summary>
	/// The True and False variants fire on only one edge of the hover, press, activate or select
	/// state.
	/// </summary>
	OnClick,
	OnHover,
	OnPress,
	OnHoverTrue,
	OnHoverFalse,
	OnPressTrue,
	OnPressFalse,
	OnActivate,
	OnActivateTrue,
	OnActivateFalse,
	OnDoubleClick,
	OnSelect,
	OnSelectTrue,
	OnSelectFalse,
}
}
