/*
 * Moves the camera along its local forward axis while the on-screen zoom-in or zoom-out texture is
 * pressed. Start hooks doUpdate into GlobalManager.doGUIUpdate, and OnDestroy unhooks it. Each
 * call adds or subtracts zoomSpeed per second to zoomAmount, clamps it between zoomOutMax and
 * zoomInMax, and repositions the camera from its saved start point.
 */
using UnityEngine;

public class Zoom : MonoBehaviour
{
    public GUITexture zoomIn;

    public GUITexture zoomOut;

    public float zoomSpeed = 1f;

    public float zoomInMax = 3f;

    public float zoomOutMax = -10f;

    private float zoomAmount;

    private Vector3 originalPosition;

    private bool bEnabledZoomIn;

    private bool bEnabledZoomOut;

    private void Start()
    {
        this.originalPosition = base.transform.position;
        GlobalManager.doGUIUpdate += this.doUpdate;
        GlobalManager.RegisterToSavedState(base.gameObject);
    }

    private void OnDestroy()
    {
        GlobalManager.doGUIUpdate -= this.doUpdate;
        GlobalManager.UnRegisterToSavedState(base.gameObject);
    }

    private void doUpdate()
    {
        if (base.gameObject.activeSelf && InGameStore.bHidden)
        {
            // Runs on a fresh press, on a controller select repeat, or on every call while a hold
            // begun over a button is still active, which keeps zooming continuous.
            if ((MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0]) || (this.bEnabledZoomIn || (this.bEnabledZoomOut || GUIManager.controllerManager.ButtonDownSelectRepeat())))
            {
                Vector2 inputLocation = MyInput.GetInputLocation(0);
                // During a controller select repeat, the controller cursor replaces the touch or
                // mouse location.
                if (GUIManager.controllerManager.ButtonDownSelectRepeat())
                {
                    inputLocation = GUIManager.controllerManager.GetCursorLocation();
                }
                if (this.zoomIn.HitTest(inputLocation))
                {
                    this.bEnabledZoomIn = true;
                    GlobalManager.ClickedGUIElement();
                    // For example, with zoomSpeed 1 at 60 fps each call adds about 0.0167, so
                    // zooming from 0 to the default limit of 3 takes about 3 seconds.
                    this.zoomAmount += Time.deltaTime * this.zoomSpeed;
                    if (this.zoomAmount > this.zoomInMax)
                    {
                        this.zoomAmount = this.zoomInMax;
                    }
                    // Resetting to originalPosition before Translate ties the position to
                    // zoomAmount alone, so offsets never pile up.
                    base.transform.position = this.originalPosition;
                    base.transform.Translate(0f, 0f, this.zoomAmount);
                    GlobalManager.RemoveGUIItems();
                }
                else if (this.zoomOut.HitTest(inputLocation))
                {
                    this.bEnabledZoomOut = true;
                    GlobalManager.ClickedGUIElement();
                    this.zoomAmount -= Time.deltaTime * this.zoomSpeed;
                    if (this.zoomAmount < this.zoomOutMax)
                    {
                        this.zoomAmount = this.zoomOutMax;
                    }
                    base.transform.position = this.originalPosition;
                    base.transform.Translate(0f, 0f, this.zoomAmount);
                    GlobalManager.RemoveGUIItems();
                }
                // Releasing input slot 0 clears both hold flags, so continuous zoom stops on
                // release.
                if (!MyInput.g_KeyDown[0])
                {
                    this.bEnabledZoomIn = false;
                    this.bEnabledZoomOut = false;
                }
            }
        }
    }
}
