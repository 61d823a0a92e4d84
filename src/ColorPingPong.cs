using UnityEngine;

public class ColorPingPong : MonoBehaviour {
	public Color color1;
	public Color color2;
	public float alpha1;
	public float alpha2 = 1.0f;

	public bool useCurrentColorForColor1;
	public bool useCurrentColorForColor2;
	public bool onlyTweenAlpha = false;

	public float tweenLength = 1.0f;
	private float tweenTime = 0;
	private float tweenMult = 1;
	Color currentColor;

	// Use this for initialization
	void Start () {
		if (useCurrentColorForColor1)
		{
			if (guiText != null)
			{
				color1 = guiText.color;
			}

			if (guiTexture != null)
			{
				color1 = guiTexture.color;
			}
		}
		if (useCurrentColorForColor2)
		{
			if (guiText != null)
			{
				color2 = guiText.color;
			}
			
			if (guiTexture != null)
			{
				color2 = guiTexture.color;
			}
		}

		// Keeps color1's RGB on both ends so only alpha pulses between alpha1 and alpha2.
		if (onlyTweenAlpha)
		{
			color2 = color1;
			color1.a = alpha1;
			color2.a = alpha2;
		}
	}
	
	// Update is called once per frame
	void Update () {
		tweenTime += Time.deltaTime * tweenMult;

		// Direction flips once time overshoots either end, and time is put back at that end, so a
		// long frame's overshoot cannot flip it again on the next frame.
		if (tweenTime > tweenLength || tweenTime < 0)
		{
			tweenMult *= -1.0f;
			tweenTime = Mathf.Clamp(tweenTime, 0, tweenLength);
		}

		currentColor = Color.Lerp(color1, color2, tweenTime / tweenLength);

		if (guiText != null)
		{
			guiText.color = currentColor;
		}
		
		if (guiTexture != null)
		{
			guiTexture.color = currentColor;
		}
	}
}
