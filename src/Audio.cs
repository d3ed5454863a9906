/*
 * Plays game sounds from an inspector table of clip groups through separate AudioSources: effects
 * on sSource, a looping channel on lSource and a counting clip on countSound. Most methods check
 * GD.sndOn, where 1 plays sound and 0 mutes it, and ChangeVolume snaps every source but countSound
 * to full or zero. PlayCountSound must run before PauseCountSound does anything, because only it
 * sets countPlay.
 */
using UnityEngine;

public class Audio : MonoBehaviour {		
	public AudioSource mSource;		
	public AudioSource m2Source;	
	public AudioSource sSource;
	public AudioSource lSource; 
	public AudioSource countSound; 
	public SoundsData[] soundsData;
	[System.Serializable]
	public struct SoundsData {
		public string sndName;
		public AudioClip[] clip;
		[Range (0f, 1f)]
        public float volume;
	}	 			    			
	private int rndClip;
	private bool countPlay = false;
	
	public void PlaySnd( int num, bool loop = false) {
		if(GD.sndOn==1){		
			// Integer Random.Range excludes the upper bound, so the index always falls inside the
			// group's clip array.
			rndClip = Random.Range(0, soundsData[num].clip.Length);						
			if(!loop){
				sSource.volume = 1f;		
				sSource.PlayOneShot(soundsData[num].clip[rndClip], soundsData[num].volume);	
			}else{
				// Looped playback replaces the source clip, so a later one-shot on sSource plays
				// over it.
				sSource.clip = soundsData[num].clip[rndClip];	
				sSource.volume = soundsData[num].volume;			
				sSource.Play();       	
			}			
		}      		
	}
	
	public void PauseCountSound(bool st, float time){
		if(st && countPlay){
			countSound.Pause();			
		}else if(countPlay){
			// Volume is re-synced on resume because GD.sndOn may have changed while paused.
			countSound.PlayScheduled(12.5-countSound.time);								
			if(GD.sndOn==1 && countSound.volume == 0){
				countSound.volume = soundsData[23].volume;
			}else if(GD.sndOn==0 && countSound.volume > 0){
				countSound.volume = 0;
			}
		}			
	}
	
	public void PlayCountSound(bool st){
		// Group 23 is the counting sound; with sound off it still plays at volume 0, so countPlay
		// stays in step with the source.
		countSound.clip = soundsData[23].clip[0];		
		if(GD.sndOn==1){
			countSound.volume = soundsData[23].volume;
		}else{
			countSound.volume = 0;
		}		
		if(st){
			countSound.Play();	
			countPlay=true;		
		}else{
			countSound.Stop();	
			countPlay=false;		
		}		
	}	
	
	public void ChangeVolume(){			
		if(GD.sndOn==1){
			mSource.volume=1;		
			m2Source.volume=1;
		}else{
			mSource.volume=0;		
			m2Source.volume=0;
		}
		if(GD.sndOn==1){
			sSource.volume=1;		
		}else{
			sSource.volume=0;			
		}
		if(GD.sndOn==1){
			lSource.volume=1;			
		}else{
			lSource.volume=0;			
		}
		
	}
	
	public void ChangeLoopSounds( int num, bool pl) {		
		if(pl){
			if(GD.sndOn == 1){
				// When sound is off, nothing starts here, but passing false always stops the loop.
				rndClip = Random.Range(0, soundsData[num].clip.Length);					
				lSource.clip = soundsData[num].clip[rndClip];	
				lSource.Play();	
				lSource.volume=soundsData[num].volume;						
			}		
		}else{
			lSource.Stop();					
		}			
	}	
}
