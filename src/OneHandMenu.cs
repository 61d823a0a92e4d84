/*
 * Menu button that switches the arm layout to one-handed mode. Start restores the mode saved under
 * the PlayerPrefs key bOneHanded. When it is nonzero, Start shows the saved left and right arm
 * choices and the one-hand objects and turns off the two-hand scrollbar; otherwise it hides the
 * one-hand objects and enables the two-hand scrollbar. Update casts a ray for each fresh press and
 * calls Clicked when it hits this object. Clicked applies one-handed mode and saves it, and
 * TwoHandMenu does the reverse with the same keys.
 */
using UnityEngine;

public class OneHandMenu : MonoBehaviour
{
    public Camera cam;

    public GameObject LeftArm;

    public GameObject RightArm;

    public GameObject TwoHand;

    public SpawnScrollbar twoHandScript;

    public GameObject oneHandLeft;

    public GameObject oneHandRight;

    public Collider colliderForTwoHand;

    private void Start()
    {
        // A key that was never saved reads as 0, so the two-hand branch runs when no preference
        // exists.
        if (PlayerPrefs.GetInt("bOneHanded") != 0)
        {
            GameObject[] leftObjects = this.LeftArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
            GameObject[] rightObjects = this.RightArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
            // LeftArmIndex and RightArmIndex pick which entry of each arm's optionalPassInObjects
            // array is shown, and both read as 0 if never saved.
            if ((leftObjects != null) && (leftObjects[PlayerPrefs.GetInt("LeftArmIndex")] != null))
            {
                leftObjects[PlayerPrefs.GetInt("LeftArmIndex")].SetActive(true);
            }
            if ((rightObjects != null) && (rightObjects[PlayerPrefs.GetInt("RightArmIndex")] != null))
            {
                rightObjects[PlayerPrefs.GetInt("RightArmIndex")].SetActive(true);
            }
            if (this.oneHandLeft != null)
            {
                this.oneHandLeft.SetActive(true);
            }
            if (this.oneHandRight != null)
            {
                this.oneHandRight.SetActive(true);
            }
            if (this.twoHandScript != null)
            {
                this.twoHandScript.enabled = false;
            }
            this.colliderForTwoHand.enabled = false;
        }
        else
        {
            if (this.oneHandLeft != null)
            {
                this.oneHandLeft.SetActive(false);
            }
            if (this.oneHandRight != null)
            {
                this.oneHandRight.SetActive(false);
            }
            if (this.twoHandScript != null)
            {
                this.twoHandScript.enabled = true;
            }
        }
    }

    private void Update()
    {
        // Acts only on the frame that input slot 0 goes from up to down, and only while the
        // in-game store is hidden and this object is active.
        if (base.gameObject.activeSelf && InGameStore.GetIsHidden() && (MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0]))
        {
            RaycastHit hit = new RaycastHit();
            Vector3 pos = new Vector3(MyInput.g_ScreenPoint[0].x, MyInput.g_ScreenPoint[0].y, 0.1f);
            Ray ray = this.cam.ScreenPointToRay(pos);
            // The mask 1 << layer limits the ray to this object's layer, and the collider
            // comparison requires the nearest hit to be this button rather than another item on
            // that layer.
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << base.gameObject.layer) && (base.gameObject == hit.collider.gameObject))
            {
                this.Clicked();
            }
        }
    }

    private void Clicked()
    {
        int i;
        // RemoveScrollbar("2H") is called only while the two-hand scrollbar script is enabled,
        // which is the state two-hand mode leaves it in.
        if (this.twoHandScript.enabled)
        {
            SpawnScrollbar.RemoveScrollbar("2H");
        }
        GlobalManager.ClickedGUIElement();
        SoundManager.PlaySound(eAudioSounds.BUTTON_1);
        MenuRoot.MenuItemClicked();
        // Every two-hand option is hidden before the saved arm choices are shown, so only the
        // one-handed layout stays visible.
        GameObject[] twoHandObjs = this.TwoHand.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        if (twoHandObjs != null)
        {
            for (i = 0; i < twoHandObjs.Length; i++)
            {
                twoHandObjs[i].SetActive(false);
            }
        }
        GameObject[] leftObjects = this.LeftArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        GameObject[] rightObjects = this.RightArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        if ((leftObjects != null) && leftObjects[PlayerPrefs.GetInt("LeftArmIndex")])
        {
            leftObjects[PlayerPrefs.GetInt("LeftArmIndex")].SetActive(true);
        }
        if ((rightObjects != null) && (rightObjects[PlayerPrefs.GetInt("RightArmIndex")] != null))
        {
            rightObjects[PlayerPrefs.GetInt("RightArmIndex")].SetActive(true);
        }
        // Saving 1 makes the Start of both menus restore one-handed mode the next time they load.
        PlayerPrefs.SetInt("bOneHanded", 1);
        if (this.oneHandLeft != null)
        {
            this.oneHandLeft.SetActive(true);
        }
        if (this.oneHandRight != null)
        {
            this.oneHandRight.SetActive(true);
        }
        if (this.twoHandScript != null)
        {
            this.twoHandScript.enabled = false;
        }
        // Turns off colliderForTwoHand so it no longer receives raycast hits while one-handed mode
        // is active.
        this.colliderForTwoHand.enabled = false;
    }
}
