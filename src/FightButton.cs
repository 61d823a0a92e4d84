using UnityEngine;

/// <summary>
/// The fight button of the build menu: a press on its GUITexture starts a single-player game at
/// the first tier. GameState hides it while a game runs and shows it again when the game ends.
/// </summary>
public class FightButton : MonoBehaviour {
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
        GlobalManager.StartGame(0);
    }
}
