/*
 * Colors this text, its children and otherText to match the object tagged Pants. After two
 * seconds, any key press dismisses it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour {

    public Text otherText;

    bool canDelete;

	void Start () {
        StartCoroutine("StartMe");
	}
	
	void Update () {
        if(canDelete) {
            if(Input.anyKeyDown) {
                Destroy(gameObject);
            }
        }
	}

    IEnumerator StartMe() {
        // Waiting one frame lets every Start in the scene run before the Pants color is read.
        yield return null;

        GetComponent<Text>().color = GameObject.FindGameObjectWithTag("Pants").GetComponent<MeshRenderer>().material.color;
        
        foreach(Transform child in transform) {
            child.GetComponent<Text>().color = GameObject.FindGameObjectWithTag("Pants").GetComponent<MeshRenderer>().material.color;
        }

        otherText.color = GameObject.FindGameObjectWithTag("Pants").GetComponent<MeshRenderer>().material.color;

        yield return new WaitForSeconds(2);
        
        canDelete = true;
    }
}
