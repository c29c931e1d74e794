/*
 * Runs the player's air supply. While consume is set, air drops 1 unit per second if timeIdle is
 * under 0.3 s, or waitingConso units per second otherwise, and the gauge, percentage text and
 * indicator follow it. Passing one seventh of the base sounds the alarm, and passing one
 * eighteenth starts the struggle, camera filters and blinking. At zero the death sequence runs
 * once, guarded by isDead. accept() instead stops consumption and drains the display.
 */
using UnityEngine;
using System.Collections;

public class air : MonoBehaviour {
	public float baseAir = 30;
		
	public float currentAir;
	public float waitingConso = 0.6f;
	
	private bool isDead;
	
	public bool consume;
	
	public TextMesh percentTxt;
	
	public MeshRenderer fill;
	public MeshRenderer indicConso;
	
	private float conso = 0.3f;
	
	private AudioSource alarm;

	void Start () {
		currentAir = baseAir; 
		
		fill.material.SetFloat("_alarmBool",0);
		fill.material.SetFloat("_air",1);
		
		alarm = GameObject.Find("alertParticle").GetComponent<AudioSource>();
	}
	
	void Update () {
		if(consume){
			if(currentAir > 0){
				float airBefore = currentAir;
				
				if(trackPlayerPos_centralized.timeIdle <0.3f){
					currentAir = currentAir - Time.deltaTime;
				
					indicConso.material.SetFloat("_alarmBool",1);
				
					// conso only feeds the indicator display: it eases toward 0.1 while moving and
					// 0.04 while idle, and a little Perlin jitter is added below.
					conso = Mathf.Lerp(conso,0.1f,4*Time.deltaTime);
				
				}else{
					currentAir = currentAir - Time.deltaTime*waitingConso;
				
					indicConso.material.SetFloat("_alarmBool",0);
				
					conso = Mathf.Lerp(conso,0.04f,4*Time.deltaTime);
				}
				
				indicConso.material.SetFloat("_air",conso+0.01f*Mathf.PerlinNoise(Time.time*7,0));
				
				
				// Each threshold fires on the frame air passes it: air is below the threshold now
				// but was above it before this frame's consumption. With a base of 30, the
				// thresholds are 5 and about 1.67.
				if(currentAir < baseAir/7 && airBefore > baseAir/7){
					fill.material.SetFloat("_alarmBool",1);
					GameObject.Find("alertParticle").GetComponent<ParticleSystem>().Play();

					alarm.Play();
				}else if(currentAir <baseAir/18 && airBefore > baseAir/18){
					FindObjectOfType<animControl>().struggle = true;
					FindObjectOfType<surrenderParticle>().disappear();
					Camera.main.GetComponent<activateCameraFilters>().activateFilters();
					fill.material.SetFloat("_alarmBool",1);
					GetComponentInChildren<triangleBlink>().isBlinking = true;
				}
				
				
				fill.material.SetFloat("_air",currentAir/baseAir);
				
				// For example, 12.3 of 30 shows "41%".
				percentTxt.text = Mathf.Round(100*(currentAir/baseAir))+"%";
			}else if(!isDead){
				fill.material.SetFloat("_air", 0);
				isDead = true;
				StartCoroutine("muteAlarm");
				
				FindObjectOfType<animControl>().die();
				FindObjectOfType<recordFootstepsPositions>().uploadFootsteps();
				
				FindObjectOfType<musicManager>().isDead = true;
			}
		}		
	}
	
	IEnumerator muteAlarm(){
		float temp = Time.time;
		// Fades the volume linearly from its current value to 0 over 7 s, then stops the clip.
		float tempVol = alarm.volume;
		while(Time.time - temp < 7.0f){
			alarm.volume = Mathf.Lerp(tempVol,0,(Time.time - temp)/7.0f);
			yield return null;
		}
		alarm.volume = 0;
		alarm.Stop();
	}
	
	public void accept(){
		isDead=true;
		consume = false;
		
		fill.material.SetFloat("_alarmBool",1);
		indicConso.material.SetFloat("_alarmBool",1);
		
		GetComponentInChildren<triangleBlink>().isBlinking = true;
		
		StartCoroutine("acceptCo");
	}
	
	/// <summary>
	/// For 4 s the display is scaled by 1 − 0.25·t and reaches 0 at t = 4, so at 2 s half the
	/// current air is shown. currentAir itself is never changed.
	/// </summary>
	IEnumerator acceptCo(){
		alarm.Play();
		float temp = Time.time;
		while(Time.time - temp < 4){
			conso = Mathf.Lerp(conso,0,.5f*Time.deltaTime);
			indicConso.material.SetFloat("_air",Mathf.Lerp(indicConso.material.GetFloat("_air"),0.1f,.5f*Time.deltaTime));
			
			fill.material.SetFloat("_air",currentAir/baseAir*(1.0f - 0.25f* (Time.time - temp)));
			
			percentTxt.text = Mathf.Round(100*(currentAir/baseAir)*(1.0f - 0.25f* (Time.time - temp)))+"%";
				
			yield return null;
		}
		
		indicConso.material.SetFloat("_air",0);
		fill.material.SetFloat("_air",0);
		percentTxt.text = "00%";
		
		yield return null;
		
		StartCoroutine("muteAlarm");
	}
}
