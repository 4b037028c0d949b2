/*
 * Raises the jet sound's volume and pitch while the vertical axis is pushed forward, and lowers
 * them while it is released.
 */
using UnityEngine;

public class JetSoundController : MonoBehaviour {

	[Tooltip ("This is the sound that will be played for the jets when they are driving")]
	public AudioSource planeSound;

	// Use this for initialization
	void Start () {
		planeSound.volume = 0.35f;
		planeSound.pitch = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		ForwardSoundJet();
		StopSoundJet();
	}

	public void ForwardSoundJet(){

		if ( Input.GetAxis("Vertical") >= 0.1f) {

			if (planeSound.volume <= 0.5f) {

				// At 0.1 per second, volume climbs from 0.35 to 0.5 in about 1.5 s.
				planeSound.volume += 0.1f * Time.deltaTime;
			}

			if (planeSound.pitch <= 1.11f) {

				planeSound.pitch += 0.15f * Time.deltaTime;

			}
		}

	}

	public void StopSoundJet(){

		// Axis values between 0 and 0.1 leave the sound unchanged.
		if (Input.GetAxis("Vertical") <= 0f) {

			if (planeSound.volume > 0.25f) {

				planeSound.volume -= 0.2f * Time.deltaTime;
			}

			if (planeSound.pitch >= 1f) {

				planeSound.pitch -= 0.25f * Time.deltaTime;

			}
		}

	}


}
