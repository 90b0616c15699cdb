/*
 * Gives a character its skin color and a hair prefab at Start. The player reuses the look saved on
 * a Rememberer object from the previous scene, including its pants color. Without a Rememberer,
 * and for every other character, skin and hair are picked at random from the HouseKeeping arrays
 * on the main camera. The chosen hair prefab is then spawned at myHead and parented to it so it
 * moves with the head.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ColorCharacter : MonoBehaviour {

    public Color mySkinColor;

    public MeshRenderer[] mySkin;
    public MeshRenderer[] myPants;

    public GameObject myHair;

    public Transform myHead;

    public Scene main;

	void Start () {
        main = SceneManager.GetSceneByName("main");

        if(tag == "Player") {
            if(GameObject.FindGameObjectWithTag("Rememberer")) {
                GameObject rememberer = GameObject.FindGameObjectWithTag("Rememberer");
                mySkinColor = rememberer.GetComponent<RememberDetails>().skinColor;
                myHair = rememberer.GetComponent<RememberDetails>().hairStyle;

                foreach (MeshRenderer pants in myPants) {
                    pants.material.color = rememberer.GetComponent<RememberDetails>().pantsColor;
                }

                // The Rememberer survives scene loads, so it is removed once its details are
                // copied.
                Destroy(rememberer);
            }
            else {
                mySkinColor = Camera.main.GetComponent<HouseKeeping>().skinColors[Random.Range(0, Camera.main.GetComponent<HouseKeeping>().skinColors.Length)];

                myHair = Camera.main.GetComponent<HouseKeeping>().hairStyles[Random.Range(0, Camera.main.GetComponent<HouseKeeping>().hairStyles.Length)];
            }

        }
        else if(tag != "Player") {
        
            mySkinColor = Camera.main.GetComponent<HouseKeeping>().skinColors[Random.Range(0, Camera.main.GetComponent<HouseKeeping>().skinColors.Length)];

            myHair = Camera.main.GetComponent<HouseKeeping>().hairStyles[Random.Range(0, Camera.main.GetComponent<HouseKeeping>().hairStyles.Length)];
        }

        foreach(MeshRenderer skin in mySkin) {
            skin.material.color = mySkinColor;
        }

        GameObject hair = (GameObject) Instantiate(myHair, myHead.position, myHead.rotation);
        hair.transform.parent = myHead;
	}
	
	void Update () {
	}
}
