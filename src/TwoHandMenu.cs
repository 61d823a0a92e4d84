/*
 * Menu button that switches the arm layout to two-handed mode, mirroring OneHandMenu with the same
 * PlayerPrefs keys. When bOneHanded is 0 or unset, Start shows the saved two-hand choice and
 * enables the two-hand collider. Update casts a ray for each fresh press and calls Clicked when it
 * hits this object. Clicked hides all arm options, shows the saved two-hand choice, hides the
 * one-hand objects, re-enables the two-hand scrollbar and collider, and saves the mode as 0.
 */
using UnityEngine;

public class TwoHandMenu : MonoBehaviour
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
        if (PlayerPrefs.GetInt("bOneHanded") == 0)
        {
            GameObject[] twoHandObjs = this.TwoHand.GetComponent<SpawnScrollbar>().optionalPassInObjects;
            // TwoHandIndex selects which entry of the two-hand optionalPassInObjects array is
            // shown, and it reads as 0 if never saved.
            if ((twoHandObjs != null) && (twoHandObjs[PlayerPrefs.GetInt("TwoHandIndex")] != null))
            {
                twoHandObjs[PlayerPrefs.GetInt("TwoHandIndex")].SetActive(true);
            }
            this.colliderForTwoHand.enabled = true;
        }
    }

    private void Update()
    {
        // Unlike OneHandMenu, this checks activeInHierarchy, so presses are also ignored while any
        // parent is inactive.
        if (base.gameObject.activeInHierarchy && (InGameStore.GetIsHidden() && (MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0])))
        {
            RaycastHit hit = new RaycastHit();
            Vector3 pos = new Vector3(MyInput.g_ScreenPoint[0].x, MyInput.g_ScreenPoint[0].y, 0.1f);
            Ray ray = this.cam.ScreenPointToRay(pos);
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << base.gameObject.layer) && (base.gameObject == hit.collider.gameObject))
            {
                this.Clicked();
            }
        }
    }

    private void Clicked()
    {
        int i;
        // The arm scrollbars are removed only when oneHandLeft is active in the hierarchy, which
        // is the state one-handed mode leaves it in.
        if (this.oneHandLeft.activeInHierarchy)
        {
            SpawnScrollbar.RemoveScrollbar("LeftArm");
            SpawnScrollbar.RemoveScrollbar("RightArm");
        }
        GlobalManager.ClickedGUIElement();
        SoundManager.PlaySound(eAudioSounds.BUTTON_1);
        MenuRoot.MenuItemClicked();
        GameObject[] twoHandObjs = this.TwoHand.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        GameObject[] leftObjects = this.LeftArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        GameObject[] rightObjects = this.RightArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        if (leftObjects != null)
        {
            // Every left and right arm option is hidden before the two-hand choice is shown.
            for (i = 0; i < leftObjects.Length; i++)
            {
                leftObjects[i].SetActive(false);
            }
        }
        if (rightObjects != null)
        {
            for (i = 0; i < rightObjects.Length; i++)
            {
                if (rightObjects[i] != null)
                {
                    rightObjects[i].SetActive(false);
                }
            }
        }
        if (twoHandObjs != null)
        {
            twoHandObjs[PlayerPrefs.GetInt("TwoHandIndex")].SetActive(true);
        }
        // Saving 0 makes the Start of both menus restore the two-handed layout the next time they
        // load.
        PlayerPrefs.SetInt("bOneHanded", 0);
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
        this.colliderForTwoHand.enabled = true;
    }
}
