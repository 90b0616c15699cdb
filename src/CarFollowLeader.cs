/*
 * Points this NavMeshAgent at myLeader's position every frame, so the agent trails that leader.
 */
using UnityEngine;

public class CarFollowLeader : MonoBehaviour {

    public Transform myLeader;

    NavMeshAgent nma;

	void Start () {
        nma = GetComponent<NavMeshAgent>();
	}
	
	void Update () {
        nma.SetDestination(myLeader.position);
	}
}
