/*
 * Walks an NPC's NavMeshAgent through myWaypoints in order, pausing waitTime at each one;
 * FollowPath runs again every frame. After the last waypoint it wraps to the first if looping is
 * set; otherwise this component destroys itself.
 */
using UnityEngine;
using System.Collections;

public class NPCNavigation : MonoBehaviour {

    public float stopRange;
    public float waitTime;

    public int currentNum;

    public bool spottedPlayer;
    public bool looping;

    public Transform currentTarget;
    public Transform[] myWaypoints;

    NavMeshAgent nma;

    void Start () {
        nma = GetComponent<NavMeshAgent>();

        // stopRange is compared with a squared distance, so stoppingDistance 1 gives 2, which
        // means arrival at about 1.41 units.
        stopRange = nma.stoppingDistance + 1;

        currentTarget = myWaypoints[0];

        nma.SetDestination(currentTarget.position);

        StartCoroutine("FollowPath");
	}

	void Update () {
	}

    IEnumerator FollowPath() {

        float distToTarget = (currentTarget.position - transform.position).sqrMagnitude;

        if (distToTarget <= stopRange) {
            yield return new WaitForSeconds(waitTime);

            currentNum++;

            if (currentNum == myWaypoints.Length) {
                if (looping)
                    currentNum = 0;
                else {
                    Destroy(this);
                    yield break;
                }
            }

            currentTarget = myWaypoints[currentNum];

            nma.SetDestination(currentTarget.position);            
        }

        yield return null;

        StartCoroutine("FollowPath");
    }
}
