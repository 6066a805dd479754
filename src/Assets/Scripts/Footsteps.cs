/*
 * Plays step sounds while walk time remains: other code sets walk, and Update counts it down and
 * plays clips[texture] every stepInterval seconds, starting with the first frame after walk is set
 * from zero.
 */
using UnityEngine;

public class Footsteps : MonoBehaviour {

	public float walk;
	public int texture;
	public AudioClip[] clips;
	public float stepInterval = 0.5f;

	private AudioSource sound;
	private float stepTimer;

	// Use this for initialization
	void Start () {
		sound = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
		if (walk > 0) {
			walk -= Time.deltaTime;
			stepTimer -= Time.deltaTime;
			if (stepTimer <= 0) {
				stepTimer = stepInterval;
				sound.PlayOneShot(clips[texture]);
			}
		}
		else {
			walk = 0;
			stepTimer = 0;
		}
	}
}
