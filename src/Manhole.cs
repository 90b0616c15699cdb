/*
 * Makes the player fall when they enter this trigger. It removes the player's collider, rigidbody
 * and movement script and the camera script, then runs PlayerFalling.
 */
using UnityEngine;
using System.Collections;

public class Manhole : MonoBehaviour {

    public Transform player;
    public float fSpeed;

    void Start () {
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}

    IEnumerator PlayerFalling() {

        player.Translate(new Vector3(0, -fSpeed * Time.deltaTime,0));

        yield return null;

        Camera.main.GetComponent<HouseKeeping>().StartCoroutine("EndGame", "You fell down a manhole and died");

        // PlayerFalling restarts itself every frame, moving the player down by fSpeed per second.
        // It calls EndGame each time, but EndGame's ending flag keeps the game from ending twice.
        StartCoroutine("PlayerFalling");
    }

    void OnTriggerEnter(Collider coll) {
        if(coll.tag == "Player") {

            Destroy(coll.GetComponent<BoxCollider>());
            Destroy(coll.GetComponent<Rigidbody>());
            Destroy(coll.GetComponent<PlayerMovement>());
            Destroy(Camera.main.GetComponent<CameraMovement>());

            StartCoroutine("PlayerFalling");
        }
    }
}
