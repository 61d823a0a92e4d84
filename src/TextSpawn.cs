/*
 * Shows short-lived on-screen text labels that fade out and, for score and gold types, slide
 * toward a fixed point. Text2DSpawn keeps a static list of TextSpawn entries, and each entry
 * registers its label with GUIManager when built. Text2DSpawn's Update ticks every entry and
 * removes it from GUIManager and the list once the entry reports it is done. Each TextSpawn picks
 * its color, target point and per-frame update delegate by type, and uses alpha as both opacity
 * and remaining time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Text2DSpawn : MonoBehaviour {
    public Texture2D alertIMG;
    public Font textFont;
    static public Texture2D s_alertIMG;
    static public Font s_textFont;
    static private List<TextSpawn> labels = new List<TextSpawn>();
    /// <summary>
    /// Copies the inspector image and font into statics that the spawn methods use, so spawns made
    /// before this Start get null assets.
    /// </summary>
    void Start() {
        s_alertIMG = alertIMG;
        s_textFont = textFont;
    }
    void Update() {
        for(int i = 0; i < labels.Count; i++) {
            if(labels[i].Update()) {
                GUIManager.Remove(labels[i].label);
                // The i-- makes the loop revisit the index that the next entry has shifted into.
                labels.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// Uses the default placement: centered horizontally, 20% down the screen, lasting 1.5 seconds.
    /// </summary>
    static public void SpawnText(eTextSpawnType type, string text){
        switch(type) {
            case eTextSpawnType.TEXT_ALERT:
                labels.Add(new TextSpawn(type, text, s_alertIMG, s_textFont));
            break;
            case eTextSpawnType.SCORE:
                labels.Add(new TextSpawn(type, text, s_alertIMG, s_textFont));
            break;
            default:
                labels.Add(new TextSpawn(type, text, s_alertIMG, s_textFont));
            break;
        }
    }
    static public void SpawnText(eTextSpawnType type, string text, float xpos, float ypos, float ftime) {
        switch(type) {
            case eTextSpawnType.TEXT_ALERT:
                labels.Add(new TextSpawn(type, text, s_alertIMG, s_textFont, xpos, ypos, ftime));
                break;
            case eTextSpawnType.SCORE:
                labels.Add(new TextSpawn(type, text, s_alertIMG, s_textFont, xpos, ypos, ftime));
                break;
            default:
                labels.Add(new TextSpawn(type, text, s_alertIMG, s_textFont, xpos, ypos, ftime));
                break;
        }
    }
}
public class TextSpawn {
    public delegate bool UpdateText();
    /// <summary>
    /// Counts down from the lifetime in seconds at 1 per second and is also written to the label's
    /// opacity. Once it drops below zero, the entry is finished.
    /// </summary>
    float alpha;
    /// <summary>
    /// Lifetime used to turn remaining time into movement progress. TEXT_ALERT and the default type
    /// leave it at 1, since their update does not move the label.
    /// </summary>
    float maxTime = 1.0f;
    public MyLabel label;
    public UpdateText Update;
    float curTime;
    Vector2 originalPos;
    Vector2 endPosition;
    public TextSpawn(eTextSpawnType type, string text, Texture2D backgroundIMG, Font f) {
        Construct(type, text, backgroundIMG, f, Screen.width * .5f, Screen.height * .2f, 1.5f);
    }
    public TextSpawn(eTextSpawnType type, string text, Texture2D backgroundIMG, Font f, float xpos, float ypos, float ftime) {
        Construct(type, text, backgroundIMG, f, xpos, ypos, ftime);
    }
    /// <summary>
    /// The label rect spans the full screen width shifted left by half of it, and 10% of screen
    /// height shifted up by half of that, so the text centers on (xpos, ypos). E.g. on 800×600 with
    /// xpos 400 and ypos 120, the rect is at x 0, y 90, 800 wide and 60 high.
    /// </summary>
    void Construct(eTextSpawnType type, string text, Texture2D backgroundIMG, Font f, float xpos, float ypos, float ftime) {
        switch(type) {
            case eTextSpawnType.TEXT_ALERT:
                alpha = ftime;
                label = new MyLabel(new Rect(xpos - Screen.width * .5f, ypos - Screen.height * .05f, Screen.width, Screen.height * .1f), text, new Color(1, 0, 0, 1));
                Update = UpdateAlert;
                GUIManager.Add(label, 10, TextAnchor.MiddleCenter, backgroundIMG, f);
                break;
            case eTextSpawnType.SCORE:
                maxTime = ftime;
                alpha = ftime;
                label = new MyLabel(new Rect(xpos - Screen.width * .5f, ypos - Screen.height * .05f, Screen.width, Screen.height * .1f), text, new Color(1, 0, 0, 1));
                originalPos = new Vector2(xpos - Screen.width * .5f, ypos - Screen.height * .05f);
                // This target puts the rect's center at x half the width and y 0, so the text ends
                // centered horizontally on y 0.
                endPosition = new Vector2(Screen.width * .5f - Screen.width * .5f, 0 - Screen.height * .05f);
                Update = UpdateScore;
                GUIManager.Add(label, 10, TextAnchor.MiddleCenter, backgroundIMG, f);
                break;
            case eTextSpawnType.CHAR_SCORE:
                maxTime = ftime;
                alpha = ftime;
                label = new MyLabel(new Rect(xpos - Screen.width * .5f, ypos - Screen.height * .05f, Screen.width, Screen.height * .1f), text, new Color(1, 1, 1, 1));
                originalPos = new Vector2(xpos - Screen.width * .5f, ypos - Screen.height * .05f);
                // A target x of minus half the width centers the text on x 0, and y -64 puts the
                // rect's top 64 pixels above y 0.
                endPosition = new Vector2(-Screen.width * .5f, -64);
                Update = UpdateCharScore;
                GUIManager.Add(label, 10, TextAnchor.MiddleCenter, backgroundIMG, f);
                break;
            case eTextSpawnType.CHAR_GOLD:
                maxTime = ftime;
                alpha = ftime;
                label = new MyLabel(new Rect(xpos - Screen.width * .5f, ypos - Screen.height * .05f, Screen.width, Screen.height * .1f), text, new Color(1, .5f, 0, 1));
                originalPos = new Vector2(xpos - Screen.width * .5f, ypos - Screen.height * .05f);
                endPosition = new Vector2(-Screen.width * .5f, 0);
                Update = UpdateCharGold;
                GUIManager.Add(label, 10, TextAnchor.MiddleCenter, backgroundIMG, f);
                break;
            default:
                // Unknown types fade over one second and ignore ftime.
                alpha = 1;
                label = new MyLabel(new Rect(xpos - Screen.width * .5f, ypos - Screen.height * .05f, Screen.width, Screen.height * .1f), text, new Color(1, 0, 0, 1));
                Update = UpdateAlert;
                GUIManager.Add(label, 10, TextAnchor.MiddleCenter, backgroundIMG, f);
                break;
        }
    }
    public bool UpdateAlert () {
        alpha -= Time.deltaTime;
        label.color.a = alpha;
        if(alpha < 0) {
            return true;
        }

        return false;

    }
    public bool UpdateScore() {
        // Progress is the elapsed share of the lifetime, e.g. maxTime 2 and alpha 1 give 0.5,
        // halfway between the start and end points.
        label.loc.x = Mathf.Lerp(originalPos.x, endPosition.x, 1.0f - alpha/maxTime);
        label.loc.y = Mathf.Lerp(originalPos.y, endPosition.y, 1.0f - alpha / maxTime);
        alpha -= Time.deltaTime;
        label.color.a = alpha;
        if(alpha < 0) {
            return true;
        }

        return false;

    }
    public bool UpdateCharGold() {
        label.loc.x = Mathf.Lerp(originalPos.x, endPosition.x, 1.0f - alpha / maxTime);
        label.loc.y = Mathf.Lerp(originalPos.y, endPosition.y, 1.0f - alpha / maxTime);
        alpha -= Time.deltaTime;
        label.color.a = alpha;
        if(alpha < 0) {
            return true;
        }

        return false;

    }
    public bool UpdateCharScore() {
        label.loc.x = Mathf.Lerp(originalPos.x, endPosition.x, 1.0f - alpha / maxTime);
        label.loc.y = Mathf.Lerp(originalPos.y, endPosition.y, 1.0f - alpha / maxTime);
        alpha -= Time.deltaTime;
        label.color.a = alpha;
        if(alpha < 0) {
            return true;
        }

        return false;

    }
}
