/*
 * Periodically reads one PlayerPrefs value of the configured type, wraps it in localized prefix
 * and suffix text, and shows the result. Subclasses can override UpdateSelf to display newText
 * elsewhere.
 */
using UnityEngine;

public class GUITextUpdateFromPlayerPref : MonoBehaviour {

	public enum E_PREF_TYPE
	{
		INT,
		FLOAT,
		STRING
	}

	public string prefaceText;
	public string postText;
	public string pref;
	public float fCheckInterval;

	public E_PREF_TYPE prefType;
	protected string newText;
	
	void Awake()
	{
		// UpdateText runs once immediately and then every fCheckInterval seconds.
		InvokeRepeating("UpdateText", 0.0f, fCheckInterval);
	}

	void UpdateText()
	{
		string val = string.Empty;
		switch (prefType) {
		case E_PREF_TYPE.FLOAT:
			val = PlayerPrefs.GetFloat(pref).ToString();
			break;
		case E_PREF_TYPE.INT:
			val = PlayerPrefs.GetInt(pref).ToString();
			break;
		case E_PREF_TYPE.STRING:
			val = PlayerPrefs.GetString(pref);
			break;
		}

		// Empty prefix or suffix keys are skipped rather than passed to Localization.Get.
		newText = (string.IsNullOrEmpty(prefaceText) ? string.Empty : Localization.Get(prefaceText))+
				  val +
				   (string.IsNullOrEmpty(postText) ? string.Empty : Localization.Get(postText));

		UpdateSelf();
	}

	protected virtual void UpdateSelf()
	{
		guiText.text = newText;
	}
}
