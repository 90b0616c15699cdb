/*
 * Ends a level when the player enters this trigger. It shows a message and waits two seconds. It
 * then stores the player's skin and hair, plus this object's color as the new pants color, on a
 * fresh Rememberer, and loads scene index 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndScreen : MonoBehaviour {

    public bool ending;

    public Text endText;
    public GameObject myRememberer;
    public Color myColor;

	void Start () {
	}
	
	void Update () {
	}

    IEnumerator EndGame() {
        ending = true;
        endText.text = "You got pants!";

        endText.enabled = true;

        yield return new WaitForSeconds(2);

        // save new pants color
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        GameObject rememberer = (GameObject) Instantiate(myRememberer, transform.position, Quaternion.identity);
        rememberer.GetComponent<RememberDetails>().skinColor = player.GetComponent<ColorCharacter>().mySkinColor;
        rememberer.GetComponent<RememberDetails>().hairStyle = player.GetComponent<ColorCharacter>().myHair;

        myColor = GetComponent<MeshRenderer>().material.color;
        rememberer.GetComponent<RememberDetails>().pantsColor = myColor;

        SceneManager.LoadScene(0);
    }

    void OnTriggerEnter(Collider coll) {
        // ending blocks a second entry from starting EndGame again during the two-second wait.
        if (coll.tag == "Player" && !ending) {
            StartCoroutine("EndGame");
        }
    }
}
