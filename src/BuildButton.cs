using UnityEngine;

/// <summary>
/// The build button shown while a game runs: a press on its GUITexture ends the game early and
/// brings back the build menu. GameState shows it when play begins and hides it when the game ends.
/// </summary>
public class BuildButton : MonoBehaviour {
    void Start() {
        GlobalManager.doGUIUpdate += doUpdate;
    }
    void OnDestroy() {
        GlobalManager.doGUIUpdate -= doUpdate;
    }
    void doUpdate() {
        if(gameObject.active && InGameStore.bHidden) {
            if(MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0] && guiTexture.HitTest(MyInput.GetInputLocation(0))) {
                OnClick();
            }
        }
    }
    void OnClick() {
        GlobalManager.ClickedGUIElement();
        SoundManager.PlaySound(eAudioSounds.CLICK);
        GlobalManager.EndGame();
    }
}
