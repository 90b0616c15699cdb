/*
 * When the player enters, it enables each listed NPCNavigation and destroys every friend object.
 * It then removes this trigger so it fires only once.
 */
using UnityEngine;

public class TriggerNPCNav : MonoBehaviour {

    public NPCNavigation[] myNPCs;
    public GameObject[] friends;

    void OnTriggerEnter(Collider coll) {
        if(coll.tag == "Player") {
            foreach(NPCNavigation npc in myNPCs) {
                npc.enabled = true;
            }

            if(friends.Length > 0) {
                foreach(GameObject friend in friends) {
                    Destroy(friend);
                }
            }

            Destroy(gameObject);
        }
    }
}
