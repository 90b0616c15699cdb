/*
 * Runs the title sequence through public methods called from elsewhere. ColorLegs paints the legs
 * in the character's skin color. SmallRip and MakeParticles play the rip sounds, and MakeParticles
 * also reveals the title and spawns particleNum pants pieces. StartTheGame saves the player's skin
 * and hair on a Rememberer and loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartAnim : MonoBehaviour {

    public GameObject myRememberer;
    public GameObject pantsParticle;

    public MeshRenderer[] legs;

    public Color skinColor;
    public Color pantsColor;

    public ColorCharacter myColor;
    public AudioClip smallRip;
    public AudioClip bigRip;

    public int particleNum;

    public TextMesh title;

    AudioSource audSor;

	void Start () {
        audSor = GetComponent<AudioSource>();
	}
	
	void Update () {
	}

    public void ColorLegs() {
        skinColor = myColor.mySkinColor;

        foreach (MeshRenderer leg in legs) {
            leg.material.color = skinColor;
        }
    }

    public void SmallRip() {
        audSor.clip = smallRip;
        audSor.Play();
    }

    public void MakeParticles() {
        // Reads the first leg's current color, so the title and the pieces match it; legs must not
        // be empty.
        pantsColor = legs[0].material.color;

        audSor.clip = bigRip;
        audSor.Play();

        title.gameObject.SetActive(true);
        title.color = pantsColor;

        // Each child of the title is expected to have a TextMesh.
        foreach(Transform child in title.transform) {
            child.GetComponent<TextMesh>().color = pantsColor;
        }

        for (int i = 0; i < particleNum; i++) {
            GameObject myParticle = (GameObject) Instantiate(pantsParticle, transform.position, Quaternion.identity);
            myParticle.GetComponent<MeshRenderer>().material.color = pantsColor;
        }
    }

    public void StartTheGame() {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        GameObject rememberer = (GameObject) Instantiate(myRememberer, transform.position, Quaternion.identity);
        rememberer.GetComponent<RememberDetails>().skinColor = player.GetComponent<ColorCharacter>().mySkinColor;
        rememberer.GetComponent<RememberDetails>().hairStyle = player.GetComponent<ColorCharacter>().myHair;

        SceneManager.LoadScene(1);
    }
}
