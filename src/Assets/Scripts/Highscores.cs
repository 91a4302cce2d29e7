/*
 * Shows the player's saved totals from PlayerPrefs on sprite text labels and fades the scene
 * curtain in. It also opens share and tweet links in the browser, and returns to the first scene
 * on a menu call or Escape. Start fills the labels and builds the share description once, and
 * toFacebook and toTwitter reuse that text. Escape handling shares the static
 * GameControl.last_press timestamp with the other menu scripts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Score
{
    public int GlobalScores;
    public int levelCompleted;
    public int GameTime;
}
public class Highscores : MonoBehaviour 
{
    
    const string AppId = "YOUR_FACEBOOK_APP_ID";
    const string ShareUrl = "http://www.facebook.com/dialog/feed";
    const string ImageUrl = "https://fbcdn-photos-a.akamaihd.net/photos-ak-snc1/v85006/103/YOUR_FACEBOOK_APP_ID/app_1_YOUR_FACEBOOK_APP_ID_7359.gif";
    const string TweetUrl = "http://twitter.com/intent/tweet";
    
    
    private Score GlobalScores;

    string description;
    string AppUrl = "http://studio.example/filloflight/";

    void Start() 
    { 
	//View highscores from Player Preferences
	if (PlayerPrefs.HasKey("TotalScores")) {		    	   
	   Debug.Log("Score"+PlayerPrefs.GetInt("TotalScores"));
	    setText("Score", PlayerPrefs.GetInt("TotalScores"));
	}
	
	if (PlayerPrefs.HasKey("TotalTime")) {
	    setText("Time", PlayerPrefs.GetInt("TotalTime"));
	}
	
	if (PlayerPrefs.HasKey("Death1")) {
	    setText("Death1", PlayerPrefs.GetInt("Death1"));
	}
	
	if (PlayerPrefs.HasKey("Win")) {
	    setText("Wins", PlayerPrefs.GetInt("Win"));	    
	}
	// PlayerPrefs.GetInt returns 0 for missing keys, so the description still builds when no game
	// has been saved yet.
	description = "Try to light up the world! "+">>>Wins :"+PlayerPrefs.GetInt("Win")+">>>My Score: "+PlayerPrefs.GetInt("TotalScores");  
	// Alpha 0 fades the curtain out so the scores become visible.
	StartCoroutine(updateCurtain(0f));
    }
    
    private void setText(string name, int value) {
	GameObject obj = GameObject.Find(name);
	SpriteText text = obj.GetComponent<SpriteText>();
	String str = text.Text;
	// The value replaces everything after the first colon. For example "Wins: 3" with 5 becomes
	// "Wins: 5", and a label without a colon such as "Score" becomes "Score 5".
	int i = str.IndexOf(":")+1;
	
	if (i < 1) {
	    str = str+" "+value;
	} else {
	    str = str.Substring(0, i)+" ";
	    str += value;	    
	}
	text.Text = str;
    }


    public void toMenu() 
    {
	Application.LoadLevel(0);
	
	GameObject windSound = GameObject.FindGameObjectWithTag("wind");
	// The transition sound plays only when not muted and an object tagged "wind" exists.
	if (!GameControl.mute && (windSound != null)) {
	    windSound.audio.PlayOneShot(windSound.audio.clip);
	}
    }
    

     public void toFacebook() 
     {
	 Share(AppUrl,ImageUrl,"Fill Of Light HD","I like this amazing game!",description,"http://www.facebook.com");
     }
     
    public void toTwitter() 
     {	 
	 Tweet("Fill Of Light HD"+" "+"  I like this amazing game! "+description, string.Empty, "en");
     }
    
    void Update () {
	checkDeviceButtons();
    }
    
       public void checkDeviceButtons() 
	{
	    // GetKey stays true while Escape is held. The one-second gap on the shared static
	    // timestamp keeps toMenu from firing every frame.
	    if (Input.GetKey(KeyCode.Escape)) 
	    { 
		if (Time.time-GameControl.last_press>1.0f) {
		    toMenu();
		    GameControl.last_press = Time.time;
		}
	    
	    }
	}
    
    
    
    IEnumerator updateCurtain(float alfa) 
    {	    
	    GameObject Curtain = GameObject.Find("Curtain");
	    float beginTime = Time.time;
	    // For ten seconds FadeTo is issued again every 0.01 s toward the same target alpha over
	    // 1.5 s.
	    while ((Time.time-beginTime < 10.0f)) {
		    iTween.FadeTo(Curtain, alfa, 1.5f);
		    yield return new WaitForSeconds (0.01f);
		}
    }
    

  // Twitter link Generator
  public void Tweet(string text, string related, string lang)
  {
    // Each query value is URL-escaped, and AppUrl is always sent as the url parameter.
    Application.OpenURL(
      TweetUrl + "?" +
      "text=" + WWW.EscapeURL(text) + "&" +
      "url=" + WWW.EscapeURL(AppUrl) + "&" +
      "related=" + WWW.EscapeURL(related) + "&" +
      "lang=" + WWW.EscapeURL(lang));
  }
  
 public void Share(
  string link, string pictureLink,
  string name, string caption, string description,
  string redirectUri)
  {
      // Every parameter except app_id is URL-escaped before it goes into the share-dialog query
      // string.
      Application.OpenURL(
      ShareUrl + "?" +
      "app_id=" + AppId + "&link=" + WWW.EscapeURL(link) + "&" +
      "picture=" + WWW.EscapeURL(pictureLink) + "&" +
      "name=" + WWW.EscapeURL(name) + "&" +
      "caption=" + WWW.EscapeURL(caption) + "&" +
      "description=" + WWW.EscapeURL(description) + "&" +
      "redirect_uri=" + WWW.EscapeURL(redirectUri));
      
  }

}
