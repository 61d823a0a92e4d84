/*
 * Shows and edits the player's display name, keeping the label, the "CharName" PlayerPrefs entry
 * and GlobalManager.username in step. Start loads the saved name and announces it. Submitting
 * posts the new name to nameCheckURL, and the name is stored only if the server reports no error.
 * Otherwise the label reverts and the error objects show for five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Sfs2X;
using Sfs2X.Entities;
using System.Text;

public class NetworkUsername : MonoBehaviour {

	public UILabel username;
    public GameObject[] activateOnEdit;
    public GameObject[] activateOnInvalid;
    public UILabel errorLabel;
    
    public string nameCheckURL = string.Empty;
	
    void Start () {
        // Unsubscribed in OnDestroy so the event no longer calls into this component after it is
        // destroyed.
        GlobalManager.userDataUpdated += DataUpdatedFromServer;
		username.text = PlayerPrefs.GetString("CharName");
        GlobalManager.username = username.text;
        GlobalManager.UpdatedUserData();
	}

    void OnDestroy () {
        GlobalManager.userDataUpdated -= DataUpdatedFromServer;
    }
    
    void DataUpdatedFromServer() {
        username.text = GlobalManager.username;
        PlayerPrefs.SetString("CharName", username.text);
    }
	
    void OnClick() {
        foreach(GameObject go in activateOnEdit) {
            go.SetActive(true);
        }
    }
    
	public void OnSubmit () {
		print ("submitted name");
        
        foreach(GameObject go in activateOnEdit) {
            go.SetActive(false);
        }
        
        StartCoroutine(CheckName());
	}
    
    void InvalidName(string error) {
        foreach(GameObject go in activateOnInvalid) {
            go.SetActive(true);
        }
        errorLabel.text = error;
        // Reverts the label to the last accepted name, since the rejected one was never saved.
        username.text = PlayerPrefs.GetString("CharName");
        Invoke("HideActiveOnInvalidItems", 5.0f);
    }

    void HideActiveOnInvalidItems() {
        foreach(GameObject go in activateOnInvalid) {
            go.SetActive(false);
        }
    }
    
    IEnumerator CheckName() {
        string name = username.text;
        
        print(name);
        
        WWWForm form = new WWWForm();
        form.AddField("pw", GlobalManager.pw);
        form.AddField("userID", GlobalManager.userID);
        // The name is encoded as UTF-8 so non-ASCII characters reach the server intact.
        form.AddField("userName", name, new UTF8Encoding());
        
        WWW www = new WWW(nameCheckURL, form);
        yield return www;
        
        if (string.IsNullOrEmpty(www.error)) {
            JSONObject obj = new JSONObject(www.text, false);
			// The reply must hold "success", "error" and "data" keys, because the dictionary
			// indexer throws KeyNotFoundException for a missing one.
			Dictionary<string, string> jsonReturn = obj.ToDictionary();
			
			bool success;
			bool.TryParse(jsonReturn["success"], out success);
			
			string error = jsonReturn["error"];
			string data = jsonReturn["data"];
            
			Debug.Log(error);
			Debug.Log(data);
			
            // An empty error or the literal "none" means accepted. The name is then saved,
            // published to GlobalManager and announced through UpdatedUserData.
            if (string.IsNullOrEmpty(error) || error == "none") {
                PlayerPrefs.SetString("CharName", name);
                GlobalManager.username = name;
                GlobalManager.UpdatedUserData();
            } else {
                InvalidName(error);
            }
        } else {
            InvalidName("Could not validate name.");
        }
    }
}
