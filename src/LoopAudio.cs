/*
 * Fades a looping audio source in and out around its inspector volume. The phases are 0 stopped, 1
 * fading in, 2 full and 3 fading out. PlayAudio and StopAudio only set phase and speed; the
 * PlaySequence coroutine, started only from phase 0, applies the fade each frame and stops the
 * source when the fade-out reaches zero.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoopAudio : MonoBehaviour {
	
	// Variables--------------------------------------------
	
	private AudioSource	itsAudioSource;
	
	private	float	itsBaseVolume;
	private	float	itsVolumeRate;
	private	float	itsVolumeSpeed;
	
	private	int		itsPhase;
	private	bool	isActive;
	
	// Methods----------------------------------------------
	public void Start() {
		itsAudioSource	= GetComponent<AudioSource>();
		itsBaseVolume	= itsAudioSource.volume;
		
		itsPhase	= 0;
	}
	
	public void PlayAudio(float theDelay) {
		switch(itsPhase) {
			case 0:
				if(0 < theDelay) {
					itsPhase		= 1;
					itsVolumeRate	= 0;
					// Speed is rate per second: a 2 s delay gives 0.5, so the rate climbs from 0
					// to 1 over 2 s.
					itsVolumeSpeed	= 1/theDelay;
				} else {
					itsPhase		= 2;
					itsVolumeRate	= 1;
				}
				
				itsAudioSource.volume = itsBaseVolume*itsVolumeRate;
				
				StartCoroutine(PlaySequence());
			break;
			
			// Playing during a fade-out reverses it from the current rate, using the coroutine
			// that is already running.
			case 3:
				if(0 < theDelay) {
					itsPhase		= 1;
					itsVolumeSpeed	= 1/theDelay;
				} else {
					itsPhase		= 2;
					itsVolumeRate	= 1;
					itsAudioSource.volume = itsBaseVolume*itsVolumeRate;
				}
			break;
		}
	}
	
	public void StopAudio(float theDelay) {
		switch(itsPhase) {
			case 1:
			case 2:
				itsPhase = 3;
				
				if(0 < theDelay)
					itsVolumeSpeed = 1/theDelay;
				else {
					// With no delay, the rate drops to 0. The coroutine's next pass subtracts
					// below zero and stops the source.
					itsVolumeRate = 0;
					itsVolumeSpeed = 1;
				}
			break;
		}
	}
	
	
	//---------------------------------------------
	private IEnumerator PlaySequence() {
		itsAudioSource.Play();
		
		isActive = true;
		
		while(isActive) {
		
			switch(itsPhase) {
				case 1:
					itsVolumeRate += itsVolumeSpeed*Time.deltaTime;
					
					if(1 < itsVolumeRate) {
						itsVolumeRate	= 1;
						itsPhase		= 2;
					}
					
					itsAudioSource.volume = itsBaseVolume*itsVolumeRate;
				break;
				
				case 3:
					itsVolumeRate -= itsVolumeSpeed*Time.deltaTime;
					
					if(itsVolumeRate < 0) {
						itsVolumeRate	= 0;
						isActive		= false;
					}
					
					itsAudioSource.volume = itsBaseVolume*itsVolumeRate;
				break;
			}
			
			if(isActive)
				yield return null;
		}
		
		itsAudioSource.Stop();
		
		itsPhase = 0;
	}
}
