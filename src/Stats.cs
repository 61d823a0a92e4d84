/*
 * Shows a player's nonzero speed, damage and armor as stacked, colored TextMesh clones under
 * statNode, and keeps damage and armor in step with GlobalManager. Start builds the texts and sets
 * the working stats, and Update rewrites the text every frame. The texts are shown on enable and
 * when a game ends, and hidden on disable and when a game starts. The gameStarted and gameEnded
 * handlers are hooked only while the component is enabled. Enemies (isPlayer false) get no texts,
 * and their damage and armor scale with the current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stats : MonoBehaviour {
    public bool isPlayer = true;
    public float speed;
    public float damage;
    public float jumpHeight;
    public float armor;
    public float weight;
    public TextMesh text;
    public Transform statNode;
    /// <summary>
    /// Texts created so far, in display order. Used to pad earlier lines and to show or hide all of
    /// them at once.
    /// </summary>
    List<TextMesh> listOfText = new List<TextMesh>();

    TextMesh damageText;
    TextMesh armorText;
    TextMesh speedText;
    void Start() {
        if(statNode != null) {
            // Counts the texts already made. Each new text starts with that many line breaks so it
            // sits below them, and each earlier text gets one trailing line break so all keep the
            // same line count. For example, with speed and damage set, speed gets one break after
            // it and damage one before it.
            int offset = 0;
            if(speed != 0 && isPlayer) {
                GameObject go = Instantiate(text.gameObject, text.transform.position, text.transform.rotation) as GameObject;
                speedText = go.GetComponent<TextMesh>();
                speedText.text = string.Empty;
                for(int i = 0; i < offset; i++) {
                    speedText.text += "\n";
                }
                speedText.text += "Speed: " + speed;
                offset++;
                go.transform.parent = statNode;
                for(int i = 0; i < listOfText.Count; i++) {                    
                    listOfText[i].text += "\n";
                }

                // Negative values show red; zero or positive values show green.
                if(speed < 0) {
                    speedText.renderer.material.color = new Color(1, 0, 0, 1);
                }
                else {
                    speedText.renderer.material.color = new Color(0, 1, 0);
                }
                listOfText.Add(speedText);
            }
            if(damage != 0 && isPlayer) {
                // Only the shown figure is scaled, e.g. 10 displays as "Damage: 4". The field
                // itself is replaced from GlobalManager further down.
                damage *= 0.4f;
                GameObject go = Instantiate(text.gameObject, text.transform.position, text.transform.rotation) as GameObject;
                damageText = go.GetComponent<TextMesh>();
                damageText.text = string.Empty;
                for(int i = 0; i < offset; i++) {
                    damageText.text += "\n";
                }
                damageText.text += "Damage: " + damage;
                offset++;
                go.transform.parent = statNode;
                for(int i = 0; i < listOfText.Count; i++) {
                    listOfText[i].text += "\n";
                }

                if(damage < 0) {
                    damageText.renderer.material.color = new Color(1, 0, 0, 1);
                }
                else {
                    damageText.renderer.material.color = new Color(0, 1, 0);
                }
                listOfText.Add(damageText);
            }
            if(armor != 0 && isPlayer) {
                GameObject go = Instantiate(text.gameObject, text.transform.position, text.transform.rotation) as GameObject;
                armorText = go.GetComponent<TextMesh>();
                armorText.text = string.Empty;
                for(int i = 0; i < offset; i++) {
                    armorText.text += "\n";
                }
                armorText.text += "Armor: " + armor;
                offset++;
                go.transform.parent = statNode;
                for(int i = 0; i < listOfText.Count; i++) {
                    listOfText[i].text += "\n";
                }

                if(armor < 0) {
                    armorText.renderer.material.color = new Color(1, 0, 0, 1);
                }
                else {
                    armorText.renderer.material.color = new Color(0, 1, 0);
                }

                listOfText.Add(armorText);
            }

        }
        // Player stats come from GlobalManager by object name. Enemies scale their level-0 values
        // by 10% per level and then quarter the damage, e.g. base 20 at level 5 gives 20 × 1.5 ×
        // 0.25 = 7.5.
        if(isPlayer) {
            damage = GlobalManager.GetWeaponDamage(gameObject.name);
            armor = GlobalManager.GetArmor(gameObject.name);
        }
        else {
            damage = GlobalManager.GetDamageAtLevel(gameObject.name, 0) * (GameState.GetLevel() * 0.1f + 1);
            armor = GlobalManager.GetArmorAtLevel(gameObject.name, 0) * (GameState.GetLevel() * 0.1f + 1);
            damage *= .25f;
        }
        if(isPlayer) {
            for(int i = 0; i < listOfText.Count; i++) {
                listOfText[i].gameObject.active = true;
            }
        }
    }
    /// <summary>
    /// For players, reloads damage and armor, then rewrites each existing text with one leading
    /// line break per text above it, keeping the order speed, damage, armor.
    /// </summary>
    void Update() {
        if(isPlayer) {
            damage = GlobalManager.GetWeaponDamage(gameObject.name);
            armor = GlobalManager.GetArmor(gameObject.name);
            if(speedText != null) {
                speedText.text ="Speed: " + speed;
            }
            if(damageText != null) {
                damageText.text = string.Empty;
                if(speedText != null) {
                    damageText.text = "\n";
                }
                damageText.text += "Damage: " + damage;
            }
            if(armorText != null) {
                armorText.text = string.Empty;
                if(speedText != null) {
                    armorText.text = "\n";
                }
                // Armor gets two leading line breaks when both other texts exist and one when only
                // damage does.
                if(damageText != null) {
                    if(speedText != null) {
                        armorText.text += "\n";
                    }
                    else {
                        armorText.text = "\n";
                    }
                    
                }
                armorText.text += "Armor: " + armor;
            }
        }
    }
    /// <summary>
    /// Hides the player's texts while a game runs and reloads damage and armor.
    /// </summary>
    void GameStarted(int ntier) {
        if(isPlayer) {
            for(int i = 0; i < listOfText.Count; i++) {
                if(listOfText[i].gameObject != null) {
                    listOfText[i].gameObject.active = false;
                }
            }
        }
        if(isPlayer) {
            damage = GlobalManager.GetWeaponDamage(gameObject.name);
            armor = GlobalManager.GetArmor(gameObject.name);
        }
    }
    void GameEnded() {
        if(isPlayer) {
            for(int i = 0; i < listOfText.Count; i++) {
                    listOfText[i].gameObject.active = true;
            }
        }
    }
    /// <summary>
    /// The handlers are attached here and detached in OnDisable, so a disabled Stats ignores game
    /// start and end.
    /// </summary>
    void OnEnable() {
        if(isPlayer) {
            for(int i = 0; i < listOfText.Count; i++) {
                listOfText[i].gameObject.active = true;
            }
        }
        GlobalManager.gameStarted += GameStarted;
        GlobalManager.gameEnded += GameEnded;
    }
    void OnDisable() {
        if(isPlayer) {
            for(int i = 0; i < listOfText.Count; i++) {
                if(listOfText[i] != null) {
                    listOfText[i].gameObject.active = false;
                }
            }
        }
        GlobalManager.gameStarted -= GameStarted;
        GlobalManager.gameEnded -= GameEnded;
        if(isPlayer) {
            damage = GlobalManager.GetWeaponDamage(gameObject.name);
            armor = GlobalManager.GetArmor(gameObject.name);
        }
    }
}
