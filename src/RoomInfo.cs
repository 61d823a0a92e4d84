/*
 * Handles choosing a room with a bet. SetData stores betAmount under "BetValue" in PlayerPrefs at
 * most once per enable. Only when GlobalManager reports enough gold does it enable the room's
 * tweens and, after 0.2 seconds, send OnClick to this object.
 */
using UnityEngine;

public class RoomInfo : MonoBehaviour
{
    public int betAmount;
    public UIPlayTween[] tweens;

    private bool bSetData = false;
    void OnEnable()
    {
        // Tweens start disabled each time, so they only play once SetData has approved the bet.
        foreach (UIPlayTween tween in tweens)
        {
            tween.enabled = false;
        }
        bSetData = false;
    }

    void OnDisable()
    {
        bSetData = false;
    }

    void SetData()
    {
        print("set data");
        if (!bSetData)
        {
            bSetData = true;
            // The bet is saved even when gold is short; for example, 50 gold and a bet of 100
            // stores 100 but plays nothing.
            PlayerPrefs.SetInt("BetValue", betAmount);
            if (GlobalManager.GetGold() >= betAmount)
            {
                foreach (UIPlayTween tween in tweens)
                {
                    tween.enabled = true;
                }
                Invoke("DelayOnClick", 0.2f);
            }
        }
    }

    void DelayOnClick()
    {
        gameObject.SendMessage("OnClick");
    }
}
