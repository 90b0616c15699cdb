using UnityEngine;

/// <summary>
/// Torn-pants piece flung in a random direction; it persists across scene loads.
/// </summary>
public class PantsParticles : MonoBehaviour {

    public float mForce;

	void Start () {
        DontDestroyOnLoad(gameObject);

        // Components run 0 to 359 rather than forming a unit vector, so the force strength varies
        // widely with direction.
        Vector3 dir = new Vector3(Random.Range(0,360),Random.Range(0,360),Random.Range(0,360));

        float myScale = Random.Range(0.1f, 0.4f);

        transform.localScale = new Vector3(myScale, myScale, myScale);

        // Scaled by the frame's deltaTime, so launch strength depends on frame rate at spawn.
        GetComponent<Rigidbody>().AddForce(dir * (mForce * Time.deltaTime),ForceMode.Impulse);
	}
}
