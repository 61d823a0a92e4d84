/*
 * A GUITexture button that clears the GUI and opens the in-game store when pressed while the store
 * is hidden. It reactivates itself when a game ends.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour {
    bool bEnabled = false;
    /// <summary>
    /// When set, the next GUI update deactivates this object before the click check runs.
    /// </summary>
    bool bDisableSelf = false;
    void Start() {
        GlobalManager.doGUIUpdate += doUpdate;
        GlobalManager.RegisterToSavedState(gameObject);
        GlobalManager.gameEnded += GameOver;
    }
    void OnDestroy() {
        GlobalManager.doGUIUpdate -= doUpdate;
        GlobalManager.UnRegisterToSavedState(gameObject);
        GlobalManager.gameEnded -= GameOver;
    }
    void OnEnable() {
    }
    void doUpdate() {
        if(bDisableSelf) {
            bDisableSelf = false;
            gameObject.active = false;
        }
        if(gameObject.active) {
            if(InGameStore.bHidden && guiTexture != null) {
                // Needs a fresh press of input 0 that lands inside the texture's screen rectangle.
                if(MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0]) {
                    if(guiTexture.HitTest(MyInput.GetInputLocation(0))) {
                        OnClick();
                    }
                }
            }
        }
    }
    void OnClick() {
        bEnabled = !bEnabled;
        GlobalManager.ClickedGUIElement();
        SoundManager.PlaySound(eAudioSounds.CLICK);
        GlobalManager.RemoveGUIItems();
        InGameStore.Show();
    }
    void GameOver() {
        gameObject.SetActive(true);
    }
}
