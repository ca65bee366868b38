// Replacement for NGUI (UI kit), written from its callers in src/: the components the game's widgets look up and set.
using UnityEngine;

public class UIRoot : MonoBehaviour { public bool automatic = true; public int manualHeight; }
public class UIPanel : MonoBehaviour { }
public class UICamera : MonoBehaviour { }
public class UIAnchor : MonoBehaviour { public Camera uiCamera; }

// Clicks reach the button's GameObject by SendMessage("OnClick"/"OnPress"); the game's UIBtn receives them.
public class UIButton : MonoBehaviour { }

// The game sets isChecked itself (InterfaceRace.OnRace, WidgetMenuBanniere.active); a click does not toggle it.
public class UICheckbox : MonoBehaviour { public bool isChecked; }

public class UISlider : MonoBehaviour { public float sliderValue; public Transform thumb; }

// A widget is sized by its transform's localScale (see NGUIMath.CalculateRelativeWidgetBounds).
public class UIWidget : MonoBehaviour { }
public class UILabel : UIWidget { public string text = string.Empty; }
public class UISlicedSprite : UIWidget { }
public class UIFilledSprite : UIWidget { public float fillAmount = 1f; }
