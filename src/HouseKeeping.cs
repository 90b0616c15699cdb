/*
 * Holds the skin colors and hair prefabs that ColorCharacter picks from. Its EndGame coroutine
 * shows a message and reloads scene index 1 after two seconds, running only once per scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HouseKeeping : MonoBehaviour {

    public Color[] skinColors;
    public GameObject[] hairStyles;

    public bool ending;

    public Text endText;

	void Start () {	
	}
	
	void Update () {
	}

    IEnumerator EndGame(string myText) {
        if (!ending) {
            ending = true;
            endText.text = myText;

            endText.enabled = true;

            yield return new WaitForSeconds(2);

            SceneManager.LoadScene(1);
        }
    }

}
