/*
 * Lets an NPC notice the player. CheckIfPlayerNearby polls once a second while the player is out
 * of range and every frame while in range. When LookForPlayer confirms a clear sight line inside
 * the view cone, Spot halts the agent, shows the exclamation point, points the camera at this NPC
 * and waits lookTime. If the player is still seen in the main scene, HouseKeeping ends the game;
 * otherwise all of this is undone and polling resumes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class NPCFieldOfView : MonoBehaviour {

    public float mAngle;
    public float mCheckRange;
    public float lookTime;
    public bool spottedPlayer;

    public GameObject explamationPoint;

    Scene main;
    NavMeshAgent nma;
    NPCNavigation myNav;
    Transform player;

	void Start () {
        main = SceneManager.GetSceneByName("main");
        player = GameObject.FindGameObjectWithTag("Player").transform;

        nma = GetComponent<NavMeshAgent>();
        myNav = GetComponent<NPCNavigation>();

        StartCoroutine("CheckIfPlayerNearby");
	}

	void Update () {
        // Only walking NPCs turn to face a spotted player; objects tagged Car or CarLeader keep
        // their heading.
        if (spottedPlayer && tag != "Car" && tag != "CarLeader") {
            Vector3 toPlayer = (player.position - transform.position).normalized;
            Quaternion lookRot = Quaternion.LookRotation(toPlayer);

            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 10);
        }
    }

    bool LookForPlayer() {
        Vector3 toPlayer = player.position - transform.position;

        float toPlayerAngle = Vector3.Angle(toPlayer, transform.forward);

        // mAngle is a half-angle measured from forward, so mAngle 45 gives a 90-degree cone.
        if (toPlayerAngle <= mAngle) {
            RaycastHit hit;

            Physics.Raycast(transform.position, toPlayer, out hit, mCheckRange);

            // The ray must hit the player's own transform first, so any nearer collider blocks
            // sight.
            if (hit.collider != null && hit.collider.transform == player)
                return true;

            return false;
        }

        return false;
    }

    IEnumerator CheckIfPlayerNearby() {

        float distToPlayer = (player.position - transform.position).sqrMagnitude;

        // This compares a squared distance with mCheckRange, so mCheckRange 25 means 5 units here,
        // while LookForPlayer's ray reaches 25 units.
        if (distToPlayer <= mCheckRange) {
            if (LookForPlayer() && !spottedPlayer) {
                StartCoroutine("Spot");
            }
            else {
                yield return null;
                StartCoroutine("CheckIfPlayerNearby");
            }
        }
        else {
            yield return new WaitForSeconds(1);

            StartCoroutine("CheckIfPlayerNearby");
        }
    }

    IEnumerator Spot() {
        StopCoroutine("CheckIfPlayerNearby");

        Camera.main.GetComponent<CameraMovement>().spotter = transform;

        explamationPoint.SetActive(true);
        spottedPlayer = true;

        nma.Stop();

        yield return new WaitForSeconds(lookTime);

        if(SceneManager.GetActiveScene() == main) {
            bool stillSpotted = LookForPlayer();

            if (stillSpotted) {
                Camera.main.GetComponent<HouseKeeping>().StartCoroutine("EndGame", "YOU'RE NOT WEARING PANTS!");
            }
            else {
                explamationPoint.SetActive(false);

                if (Camera.main.GetComponent<CameraMovement>().spotter == transform) {
                    Camera.main.GetComponent<CameraMovement>().spotter = null;
                }

                nma.Resume();
                spottedPlayer = false;
                StartCoroutine("CheckIfPlayerNearby");
            }
        }
    }
}
