/*
 * Flings this piece in a random direction with impulse mForce, at a random uniform scale from 0.1
 * to 0.4, and keeps it alive across scene loads.
 */
using UnityEngine;

public class PantsParticles : MonoBehaviour {

    public float mForce;

	void Start () {
        DontDestroyOnLoad(gameObject);

        Vector3 dir = new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f)).normalized;

        float myScale = Random.Range(0.1f, 0.4f);

        transform.localScale = new Vector3(myScale, myScale, myScale);

        GetComponent<Rigidbody>().AddForce(dir * mForce,ForceMode.Impulse);
	}
}
