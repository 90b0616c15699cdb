/*
 * Moves the player from the Horizontal and Vertical axes by setting the rigidbody velocity every
 * frame; the current vertical velocity is kept so gravity still applies.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour {

    public float mSpeed;
    public float rSpeed;

    Rigidbody rigbod;
    Animator myAnim;

	void Start () {
        rigbod = GetComponent<Rigidbody>();
        myAnim = GetComponent<Animator>();


        StartCoroutine("Rotate", transform.position);
	}
	
	void Update () {
        Move();
	}

    void Move() {
        Vector3 velocity = new Vector3(Input.GetAxis("Horizontal") * mSpeed, rigbod.velocity.y, Input.GetAxis("Vertical") * mSpeed);

        rigbod.velocity = velocity;
    }

    /// <summary>
    /// Every 0.025 seconds it compares the position with the previous sample. If the player moved,
    /// it sets Walking and turns toward the travel direction; if not, it clears Walking. It then
    /// restarts with the new sample.
    /// </summary>
    IEnumerator Rotate(Vector3 oldPos) {
        yield return new WaitForSeconds(0.025f);

        Vector3 newPos = transform.position;

        if(oldPos != newPos) {
            myAnim.SetBool("Walking", true);

            Vector3 dir = oldPos - newPos;

            Quaternion lookRot = Quaternion.LookRotation(-dir);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * rSpeed);
        }
        else {
            myAnim.SetBool("Walking", false);
        }

        StartCoroutine("Rotate", newPos);
    }
}
