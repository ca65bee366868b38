/*
 * Re-raises the click and press of a UIButton found under the slide as this widget's own events.
 * Setup also shifts that button by the padding's x plus the margin and scales the slide uniformly;
 * updateScale reapplies only the scale.
 */
using UnityEngine;

public class WidgetButton : GuiWidget
{
  public float _uniformScale = 1f;
  public Vector3 _padding = Vector3.one;
  public Vector3 _margin = Vector3.zero;
  public UICheckbox checkbox;

  public event BaseEvent evtClick;

  public event BaseEvent evtPress;

  public void OnGuiClicked()
  {
    // With no subscribers, the click is simply ignored.
    if (this.evtClick == null)
      return;
    this.evtClick();
  }

  public void OnGuiPressed()
  {
    if (this.evtPress == null)
      return;
    this.evtPress();
  }

  private void Start()
  {
  }

  private void Update()
  {
  }

  protected override void Setup()
  {
    UIButton button = this._slide.GetComponentInChildren<UIButton>();
    this.checkbox = this._slide.GetComponentInChildren<UICheckbox>();
    if (button != null)
    {
      Vector3 position = button.transform.position;
      // Only the padding's x counts, then the whole margin is added: padding (1,1,1) with margin
      // (0,2,0) moves the button by (1,2,0).
      position.x += this._padding.x;
      button.transform.position = position;
      button.transform.position += this._margin;
    }
    this._slideTrs.localScale = new Vector3(this._uniformScale, this._uniformScale, this._uniformScale);
    // Listeners are attached only when a UIButton was found.
    if (button == null)
      return;
    UIBtn uiBtn = button.gameObject.AddComponent<UIBtn>();
    uiBtn.evtBtnClick += new BaseEvent(this.OnGuiClicked);
    uiBtn.evtBtnPress += new BaseEvent(this.OnGuiPressed);
  }

  public void updateScale()
  {
    this._slideTrs.localScale = new Vector3(this._uniformScale, this._uniformScale, this._uniformScale);
  }
}
