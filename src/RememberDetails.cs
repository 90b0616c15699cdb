/*
 * Carries the skin color, pants color and hair prefab across scene loads by surviving them.
 */
using UnityEngine;

public class RememberDetails : MonoBehaviour {

    public Color skinColor;
    public Color pantsColor;

    public GameObject hairStyle;

	void Start() {
        DontDestroyOnLoad(gameObject);
	}
	
	void Update() {
	}
}
