// Stand-in for NGUI's UILabel (NGUI not available here): a widget that holds the text it shows.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}
