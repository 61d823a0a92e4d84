/*
 * Opens and closes a scrollbar menu when its collider is tapped. A static reference keeps at most
 * one spawned scrollbar open across all instances. GlobalManager drives tap checks through
 * doGUIUpdate and clears the open scrollbar when a game starts, and RemoveScrollbar lets other
 * code close it by prefab name. A new scrollbar gets this spawner's objects: the single object for
 * TextureScroll, or the arrays for PartsScroll.
 */
using UnityEngine;

public class SpawnScrollbar : MonoBehaviour {
    /// <summary>
    /// Shared by every SpawnScrollbar, so opening a new scrollbar destroys whichever one this
    /// holds.
    /// </summary>
    static GameObject globalActiveScrollbar;
    public Camera cam;
    public GameObject scrollbar;
    public GameObject []optionalPassInObjects;
    public GameObject optionalPassInObject;
    public GameObject [] optionalPassInCollisionNodes;
    public int layerNum;
    public int partNumber;
    GameObject ownScrollbar;

    void Awake() {
        GlobalManager.doGUIUpdate += doUpdate; 
        GlobalManager.RegisterToSavedState(gameObject);
        GlobalManager.gameStarted += GameStarted;
    }
    void OnDestroy() {
        GlobalManager.doGUIUpdate -= doUpdate;
        GlobalManager.UnRegisterToSavedState(gameObject);
        GlobalManager.gameStarted -= GameStarted;
    }
    void GameStarted(int ntier) {
        if(globalActiveScrollbar != null) {
            Destroy(globalActiveScrollbar);
            globalActiveScrollbar = null;
        }
    }
    void ToggleSelf() {
        gameObject.active = !gameObject.active;
    }
    void doUpdate() {
        if(gameObject.active) {
            if(InGameStore.GetIsHidden()) {
                // Reacts only to the press edge of input 0 (down now, up last frame), and only
                // while the store is hidden.
                if(MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0]) {
                    RaycastHit ray;
                    ray = new RaycastHit();
                    Ray camRay = cam.ScreenPointToRay(new Vector3(MyInput.g_ScreenPoint[0].x, MyInput.g_ScreenPoint[0].y, 0.1f));
                    // The raycast is limited to one layer by bitmask (e.g. layerNum 8 gives mask
                    // 256), and it must hit this object's own collider.
                    if(Physics.Raycast(camRay, out ray, Mathf.Infinity, 1 << layerNum)) {
                        if(gameObject == ray.collider.gameObject) {
                                Clicked();
                        }
                    }
                }
            }
        }
    }
    static public void RemoveScrollbar(string name) {
        if(globalActiveScrollbar == null) {
            return;
        }
        // Instantiate names a clone as the prefab name plus "(Clone)", so only a scrollbar spawned
        // from the named prefab matches. The name "DestroyAll" closes whatever is open.
        if(name + "(Clone)" == globalActiveScrollbar.name) {
            Destroy(globalActiveScrollbar);
            globalActiveScrollbar = null;
        }
        else if(name == "DestroyAll") {
            Destroy(globalActiveScrollbar);
            globalActiveScrollbar = null;

        }
    }
    void Clicked() {
        GlobalManager.ClickedGUIElement();
        SoundManager.PlaySound(eAudioSounds.CLICK);
        MenuRoot.MenuItemClicked();

        // Tapping the spawner whose scrollbar is open closes it. Otherwise the open scrollbar, if
        // any, is replaced by this spawner's one.
        if(globalActiveScrollbar && globalActiveScrollbar == ownScrollbar) {
            Destroy(globalActiveScrollbar);
            globalActiveScrollbar = null;
        }
        else {
            Destroy(globalActiveScrollbar);
            PlayerPrefs.SetInt("ChartboostScrollbar", PlayerPrefs.GetInt("ChartboostScrollbar") + 1);
            // The counter rises once per opening. On the 13th opening it passes 12, ShowFullscreen
            // is sent to the tagged object, and the counter restarts at 0.
            if(PlayerPrefs.GetInt("ChartboostScrollbar") > 12) {
                GameObject ads = GameObject.FindWithTag("AdsManager");
                if(ads != null) {
                    ads.SendMessage("ShowFullscreen");
                }
                PlayerPrefs.SetInt("ChartboostScrollbar", 0);
            }
        GameObject go = ownScrollbar = Instantiate(scrollbar, Vector3.zero, Quaternion.identity) as GameObject;
        globalActiveScrollbar = ownScrollbar;
        TextureScroll texScroll = go.GetComponent<TextureScroll>();
        if(texScroll != null) {
            texScroll.objectToChange = optionalPassInObject;
        }
        else {
            PartsScroll partScroll = go.GetComponent<PartsScroll>();
            if(partScroll != null) {
                partScroll.objects = optionalPassInObjects;
                partScroll.collisionNodes = optionalPassInCollisionNodes;
            }
        }
        }
    }
}
