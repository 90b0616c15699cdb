/*
 * Recycles a car group. When a CarLeader enters this trigger, the current group is destroyed and a
 * fresh copy of carGroup spawns at startPos. Each direct child with NPCNavigation is then given
 * the waypoints.
 */
using UnityEngine;

public class ResetCars : MonoBehaviour {

    public GameObject carGroup;

    public Transform startPos;
    public Transform myCarLeader;
    public Transform myCarObj;

    public Transform[] waypoints;

	void Start () {
	}
	
	void Update () {
	}

    void MakeNewCars() {
        GameObject carGrp = (GameObject) Instantiate(carGroup, startPos.position, transform.rotation);
        myCarObj = carGrp.transform;

        foreach(Transform child in myCarObj) {
            if(child.GetComponent<NPCNavigation>()) {
                child.GetComponent<NPCNavigation>().myWaypoints = waypoints;
            }
        }
    }

    void OnTriggerEnter(Collider coll) {
        if(coll.tag == "CarLeader") {
            Destroy(myCarObj.gameObject);
            MakeNewCars();
        }
    }
}
