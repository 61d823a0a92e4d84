/*
 * When this component is disabled, it activates each listed object and sets any UIPanel on it
 * fully opaque.
 */
using UnityEngine;

public class ShowOnDisable : MonoBehaviour {

    public GameObject[] objects;
    void OnDisable() {
        foreach(GameObject go in objects) {
            UIPanel panel = go.GetComponent<UIPanel>();
            if(panel != null) { panel.alpha = 1.0f; }
            go.SetActive(true);
        }
    }

}
