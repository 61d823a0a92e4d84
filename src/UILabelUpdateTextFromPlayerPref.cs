/*
 * Writes the inherited newText into a UILabel on the same GameObject whenever UpdateSelf runs.
 */
using UnityEngine;

public class UILabelUpdateTextFromPlayerPref : GUITextUpdateFromPlayerPref {
  private UILabel label;

  private void Start() {
    this.label = GetComponent<UILabel>();
  }

  protected override void UpdateSelf() {
    // The label stays null until Start runs, or if no UILabel is attached.
    if (this.label != null)
      this.label.text = this.newText;
  }
}
