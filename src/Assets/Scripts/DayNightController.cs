/*
 * Runs a day cycle in which currentTimeOfDay goes from 0 to 1 over secondsInFullDay. The sun
 * rotates and dims with it, and the ambient clip swaps between day and night. The start time is
 * read from the time key that GameSave writes.
 */
using UnityEngine;

public class DayNightController : MonoBehaviour {
	
	public Light sun;
	
	[Range(0,1)]
	public float currentTimeOfDay = 0;
	
	[HideInInspector]
	public float timeMultiplier = 1f;

	Skybox skybox;

	float sunInitialIntensity;
	public float secondsInFullDay = 120f;

	public AudioSource sound;
	public AudioClip day;
	public AudioClip night;

	bool isDay = true;

	void Start(){
		sunInitialIntensity = sun.intensity;
		currentTimeOfDay = PlayerPrefs.GetFloat("time");
	}
	
	void Update(){
		UpdateSun();
		currentTimeOfDay += (Time.deltaTime / secondsInFullDay)*timeMultiplier;
		// Night audio covers times above 0.8 or below 0.2, and isDay makes the clip change only
		// once per crossing.
		if(currentTimeOfDay > 0.8 || currentTimeOfDay < 0.2){
			if(isDay){
				sound.Stop();
				sound.clip = night;
				sound.Play();
				isDay = false;
			}
		}else{
			if(!isDay){
				sound.Stop();
				sound.clip = day;
				sound.Play();
				isDay = true;
			}
		}
		if(currentTimeOfDay >= 1){
			currentTimeOfDay = 0;
		}
	}
	
	void UpdateSun(){
		// At 0.25 the sun sits at the horizon (0 degrees), and at 0.5 it points straight down (90
		// degrees).
		sun.transform.localRotation = Quaternion.Euler((currentTimeOfDay * 360f)-90, 170, 0);

		float intensityMultiplier = 1;
		if (currentTimeOfDay <= 0.23f || currentTimeOfDay >= 0.75f) {
			intensityMultiplier = 0;
		} else if (currentTimeOfDay <= 0.25f) {
			// The sun fades in over 0.23 to 0.25: at 0.24 the multiplier is 0.01 × 50 = 0.5.
			intensityMultiplier = Mathf.Clamp01((currentTimeOfDay - 0.23f) * (1 / 0.02f));
		} else if (currentTimeOfDay >= 0.73f) {
			intensityMultiplier = Mathf.Clamp01(1 - ((currentTimeOfDay - 0.73f) * (1 / 0.02f)));
		}
		
		sun.intensity = sunInitialIntensity * intensityMultiplier;
	}
}
