/*
 * Picks a random color from possibleColors for this mesh at Start; an object named Pants also
 * copies that color to each direct child renderer so all its parts match.
 */
using UnityEngine;

public class ColorClothing : MonoBehaviour {

    public Color[] possibleColors;

	void Start () {
        GetComponent<MeshRenderer>().material.color = possibleColors[Random.Range(0, possibleColors.Length)];

        Color newColor = GetComponent<MeshRenderer>().material.color;

        if (name == "Pants") {
            foreach(Transform child in transform) {
                child.GetComponent<MeshRenderer>().material.color = newColor;
            }
        }
	}
	
	void Update () {
	}
}
