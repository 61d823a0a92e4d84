using UnityEngine;

public class UILabelUpdateTextFromPlayerPref : GUITextUpdateFromPlayerPref {
  private UILabel label;

  public UILabelUpdateTextFromPlayerPref() {
  }

  private void Start() {
    this.label = ((Component) this).GetComponent<UILabel>();
  }

  protected override void UpdateSelf() {
    // Label stays null until Start runs, or when no UILabel is attached.
    if ((Object) this.label != (Object) null)
      this.label.text = this.newText;
  }
}
