// Stand-in for NGUI's UIPopupList (NGUI not available here): a list of items with a selected value; a click picks the next item.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UILabel textLabel;

	string mValue;

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (textLabel != null) textLabel.text = value;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void OnClick()
	{
		if (!enabled || items.Count == 0) return;
		value = items[(items.IndexOf(mValue) + 1) % items.Count];
	}
}
