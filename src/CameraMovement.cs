/*
 * Steers the camera each frame: it slerps its rotation toward targetObj, then, only in the scene
 * named main, moves targetObj and slerps the camera to a point height above and offset behind it;
 * in other scenes targetObj simply tracks the target. NPCFieldOfView sets and clears spotter,
 * which pulls the framing toward the NPC that spotted the player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraMovement : MonoBehaviour {

    public float lSpeed;
    public float mSpeed;
    public float height;
    public float offset;

    public Transform target;
    public Transform targetObj;
    public Transform player;
    public Transform spotter;
    Scene main;

	void Start () {
        main = SceneManager.GetSceneByName("main");
        player = GameObject.FindGameObjectWithTag("Player").transform;

        target = player;
	}
	
	void Update () {
        LookAtTarget();
        CamPosition();
	}

    void LookAtTarget() {
        Vector3 toTarget = (targetObj.position - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(toTarget);

        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * lSpeed);
    }

    void CamPosition() {

        if (SceneManager.GetActiveScene() == main) {
            if(spotter != null) {
                // Places targetObj at the midpoint of target and spotter, e.g. target at x 0 and
                // spotter at x 10 puts targetObj at x 5.
                targetObj.position = target.position + (spotter.position - target.position) * 0.5f;
            }
            else
                targetObj.position = new Vector3(target.position.x, target.position.y, target.position.z - 5);

            Vector3 toPos = new Vector3(targetObj.position.x, targetObj.position.y + height, targetObj.position.z - offset);

            transform.position = Vector3.Slerp(transform.position, toPos, mSpeed * Time.deltaTime);
        }
        else
            targetObj.position = target.position;
    }
}
