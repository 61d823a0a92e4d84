/*
 * Captures a thumbnail PNG of each target item for every texture version. NextChild takes the next
 * target from the queue, shows it, and places this camera in front of the target's combined
 * renderer bounds. After this camera renders, OnPostRender reads the frame, halves it repeatedly
 * and writes the smallest image. It then either swaps in the next texture version or moves on to
 * the next target. Once the queue is empty and every version of the last target has been written,
 * LateUpdate destroys the model and this object.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveScreenshot : MonoBehaviour
{
    public int offset;

    public Texture2D[] textureVersions;

    public Transform[] targetItems;

    public string outFolder;

    public Transform modelTransform;

    private List<Transform> childrenTargets = new List<Transform>();

    private Transform targetTransform;

    private bool bDie;

    private Transform thisTransform;

    private Texture2D thumbnail;

    private List<Texture2D> thumbs = new List<Texture2D>();

    private int textureVersion;

    public float rotateY;

    private void Start()
    {
        this.thumbnail = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // Builds the halving chain, adding an entry only while both halves stay above 128. For
        // example, a 1024x768 screen gives 512x384 and 256x192, then stops because 128 is not
        // above 128.
        for (int i = this.thumbnail.width, h = this.thumbnail.height; ((i * 0.5f) > 128f) && ((h * 0.5f) > 128f); i /= 2, h /= 2)
        {
            this.thumbs.Add(new Texture2D((int) (i * 0.5f), (int) (h * 0.5f)));
        }
        this.thisTransform = base.transform;
        this.modelTransform.gameObject.SetActive(false);
        // Shifts the model along world Z by offset before the camera is placed.
        this.modelTransform.position = new Vector3(this.modelTransform.position.x, this.modelTransform.position.y, this.modelTransform.position.z + this.offset);
        for (int loop = 0; loop < this.targetItems.Length; loop++)
        {
            this.childrenTargets.Add(this.targetItems[loop]);
        }
        // NextChild reads childrenTargets[0], so targetItems needs at least one entry.
        this.NextChild();
    }

    private void OnPostRender()
    {
        // OnPostRender fires for every rendering camera, and this check restricts the capture to
        // this object's camera.
        if (Camera.current == base.camera)
        {
            this.thumbnail.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
            this.thumbnail.Apply();
            Texture2D prevTexture = this.thumbnail;
            for (int i = 0; i < this.thumbs.Count; i++)
            {
                Texture2D targetTex = this.thumbs[i];
                for (int x = 0; x < targetTex.width; x++)
                {
                    for (int y = 0; y < targetTex.height; y++)
                    {
                        // Each pixel samples the previous image bilinearly at twice its
                        // coordinate, normalised to 0..1. For example, x = 10 in a 512-wide target
                        // samples 20/1024 of a 1024-wide source.
                        targetTex.SetPixel(x, y, prevTexture.GetPixelBilinear((x * 2f) / prevTexture.width, (y * 2f) / prevTexture.height));
                    }
                }
                targetTex.Apply();
                prevTexture = targetTex;
            }
            // prevTexture is now the smallest texture in the chain, or the full frame when the
            // chain is empty.
            byte[] bytes = prevTexture.EncodeToPNG();
            string name = this.targetTransform.name;
            // The first version keeps the plain object name, and later versions append their
            // index, giving names such as Chair, Chair1 and Chair2.
            if (this.textureVersion > 0)
            {
                name = name + this.textureVersion;
            }
            File.WriteAllBytes("/Users/telnelia/Resources/" + this.outFolder + name + ".png", bytes);
            this.textureVersion++;
            // Stops after the final version of the last target. Otherwise it applies the next
            // texture version to the same target, or, once all versions are done, resets the count
            // and advances to the next target.
            if ((this.childrenTargets.Count <= 0) && (this.textureVersion >= this.textureVersions.Length))
            {
                this.bDie = true;
            }
            else if (this.textureVersion < this.textureVersions.Length)
            {
                this.targetTransform.renderer.material.mainTexture = this.textureVersions[this.textureVersion];
            }
            else
            {
                this.textureVersion = 0;
                this.NextChild();
            }
        }
    }

    private void LateUpdate()
    {
        if (this.bDie)
        {
            // bDie is set in OnPostRender, so destruction happens in the next frame's LateUpdate.
            Destroy(this.modelTransform.gameObject);
            Destroy(base.gameObject);
        }
    }

    private void NextChild()
    {
        if (this.targetTransform != null)
        {
            // Undoes the rotateY turn applied to the model for the previous target, so each target
            // starts from the same model orientation.
            this.modelTransform.Rotate(-Vector3.up * this.rotateY);
        }
        this.targetTransform = this.childrenTargets[0];
        this.childrenTargets.RemoveAt(0);
        this.modelTransform.gameObject.SetActive(false);
        this.targetTransform.gameObject.SetActive(true);
        // Briefly turning the model 90 degrees about Y lets the camera copy a forward direction at
        // right angles to the model's own. The model is then turned back and rotated by rotateY
        // for this capture.
        this.modelTransform.Rotate(0f, 90f, 0f);
        this.thisTransform.position = this.modelTransform.position;
        this.thisTransform.forward = this.modelTransform.forward;
        this.modelTransform.Rotate(0f, -90f, 0f);
        this.modelTransform.Rotate(Vector3.up * this.rotateY);
        // These extreme starting values are replaced by the first renderer found. If no renderer
        // exists, the centre becomes the origin and the size becomes 20000.
        Vector3 max = new Vector3(-10000f, -10000f, -10000f);
        Vector3 min = new Vector3(10000f, 10000f, 10000f);
        List<Transform> todoTransforms = new List<Transform>();
        todoTransforms.Add(this.targetTransform);
        // Walks the target and all of its descendants breadth-first, merging every renderer's
        // world bounds into one box.
        while (todoTransforms.Count > 0)
        {
            Transform t = todoTransforms[0];
            todoTransforms.RemoveAt(0);
            if (t.renderer != null)
            {
                Bounds bounds = t.renderer.bounds;
                Vector3 tempMax = bounds.max;
                Vector3 tempMin = bounds.min;
                if (max.x < tempMax.x)
                {
                    max.x = tempMax.x;
                }
                if (max.y < tempMax.y)
                {
                    max.y = tempMax.y;
                }
                if (max.z < tempMax.z)
                {
                    max.z = tempMax.z;
                }
                if (min.x > tempMin.x)
                {
                    min.x = tempMin.x;
                }
                if (min.y > tempMin.y)
                {
                    min.y = tempMin.y;
                }
                if (min.z > tempMin.z)
                {
                    min.z = tempMin.z;
                }
            }
            foreach (Transform child in t)
            {
                todoTransforms.Add(child);
            }
        }
        // size is the longest side of the box, and the camera sits that far back from the box
        // centre along its forward axis. For example, a 2 by 1 by 3 box places it 3 units away.
        Vector3 avgPos = (max + min) * 0.5f;
        float size = Mathf.Abs(max.x - min.x);
        if (Mathf.Abs(max.y - min.y) > size)
        {
            size = Mathf.Abs(max.y - min.y);
        }
        if (Mathf.Abs(max.z - min.z) > size)
        {
            size = Mathf.Abs(max.z - min.z);
        }
        base.transform.position = avgPos - (base.transform.forward * size) * 1f;
    }
}
