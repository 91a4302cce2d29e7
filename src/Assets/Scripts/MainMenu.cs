/*
 * Runs the main menu. Start makes sure the menu music and wind sound exist and fades the curtain
 * in. The buttons load other scenes and play the wind sound as a transition. Escape quits the
 * application, gated by the same static GameControl.last_press timestamp the other scenes use.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour 
{
 
    public GameObject Music;
    public GameObject WindSound;

    void Start()
    {	
	
	if (!GameControl.mute) {
	    GameObject music = GameObject.FindGameObjectWithTag("music");
	
	    if (music != null) {
		AudioSource ms = (AudioSource)music.GetComponent("AudioSource");
		if (!GameControl.mute && (!ms.isPlaying)) { 		
		    ms.Play();		
		}	
	    } else {	
		GameObject menu = (GameObject)Instantiate(Music);	
		menu.audio.Play();		
	    }
	    GameObject wind = GameObject.FindGameObjectWithTag("wind");
	    // The wind object is created only once and kept across scenes, so menu transitions
	    // elsewhere can find it by tag.
	    if (wind == null) {
		GameObject wnd = (GameObject)Instantiate(WindSound);	
		DontDestroyOnLoad(wnd);
	    }
	}
	StartCoroutine(updateCurtain(0f));
	// Whatever object carries the "music" tag is kept across loads, whether it existed before or
	// was just created.
	GameObject music_obj = GameObject.FindGameObjectWithTag("music");
	DontDestroyOnLoad(music_obj);
    }
    
    public void startGame() 
    {
	Application.LoadLevel(1);
	// The wind sound only plays when not muted and a tagged wind object exists.
	GameObject windSound = GameObject.FindGameObjectWithTag("wind");
	if (!GameControl.mute && (windSound != null)) {
	    windSound.audio.PlayOneShot(windSound.audio.clip);
	}
    }	
    
    public void toScores() 
    {
	Application.LoadLevel(3);
	GameObject windSound = GameObject.FindGameObjectWithTag("wind");
	if (!GameControl.mute && (windSound != null)) {
	    windSound.audio.PlayOneShot(windSound.audio.clip);
	}
    }
    
    void Update () {
	checkDeviceButtons();
     }
     
   public void exit() 
    {
	Application.Quit();
    }	
     
    // Check device buttons
      public void checkDeviceButtons() 
	{
	    if (Input.GetKey(KeyCode.Escape)) 
	    { 
		// The one-second gap keeps a held Escape from calling exit again every frame.
		if (Time.time-GameControl.last_press>1.0f) {
		    exit();
		    GameControl.last_press = Time.time;
		}
	    }
	}
       IEnumerator updateCurtain(float alfa) 
    {	    
	GameObject Curtain = GameObject.Find("Curtain");
	float beginTime = Time.time;
	while ((Time.time-beginTime<10.0f)) {
		iTween.FadeTo(Curtain, alfa, 1.5f);
		yield return new WaitForSeconds (0.01f);
	    }
    }
}
