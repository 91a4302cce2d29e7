/*
 * Builds a two-page grid of level buttons numbered 1 to 42 and pages between the grids. It tracks
 * which level the touch or mouse is over and starts loading once a level is chosen. Update drives
 * everything each frame: device buttons, page arrows and level hit-testing. While loading, Update
 * waits for the curtain coroutine to make the screen opaque before it switches scene. CellList
 * order matches level numbers, and both paging and selection depend on that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelChooser : MonoBehaviour
{  
    /// <summary>
    /// Filled in creation order, levels 1–21 then 22–42, so a cell's index plus one is its level
    /// number.
    /// </summary>
    public List<GameObject> CellList = new List<GameObject>();
    public int fieldX = -120;
    public int fieldY = 30;
    public int offset = 40;
    public int selectedLevel = 1;
    public GameObject MenuMusic;
    
    public GameObject Button;       
    
    /// <summary>
    /// Set by loadLevel and cleared just before scene 2 loads. While set, paging and new choices
    /// are blocked.
    /// </summary>
    bool loading = false;
    bool choosed = false;
    
    /// <summary>
    /// The shown page: 0 for levels 1–21 and 1 for levels 22–42.
    /// </summary>
    int level_set = 0;
    float chooseTime;
    float list_time;
    
    private void Start()
    {
	// The first page is shown, so there is nothing to page back to.
	GameControl.hideObject("ArrowLeft");
	Debug.Log(GameControl.mute);
	
	if (!GameControl.mute) {
	    GameObject music = GameObject.FindGameObjectWithTag("music");
	    
	 
	    if (music != null) {
		AudioSource ms = (AudioSource)music.GetComponent("AudioSource");
		if (!ms.isPlaying) { 
		    // Starts an existing, stopped music source at a random point in its first half.
		    Utils.RandomClipTime(ms);
		    ms.Play();		
		}	
	    } else {	
		GameObject menu = (GameObject)Instantiate(MenuMusic);	
		Utils.RandomClipTime(menu.audio);
		menu.audio.Play();
		
		// A newly created music object is kept across scene loads so later scenes can find it by
		// tag.
		DontDestroyOnLoad(menu);
	    }
	}
	
	createButtons(fieldX, fieldY, 1);
	// The second grid sits 370 units to the right, the same distance Next and Prev move every
	// cell.
	createButtons(fieldX+370, fieldY, 22);
	// Started by name so loadLevel can stop it with StopCoroutine("updateCurtain").
	StartCoroutine("updateCurtain",0f);

    }
    
void Next() {
    
    // Paging runs only from page 0, at least one second after the last page change, and never
    // while loading, so a one-second MoveAdd is never stacked on a running one.
    if ((level_set == 0) && (Time.time - list_time > 1.0f) &&(!loading)) {
	GameControl.hideObject("ArrowRight");
	GameControl.showObject("ArrowLeft");
	foreach (GameObject cell in CellList) {
	    iTween.MoveAdd(cell, Vector3.left*370, 1.0f);
	}
	level_set = 1;
	list_time = Time.time;
    }
}

void Prev() {
    if ((level_set == 1) && (Time.time - list_time > 1.0f) && (!loading)) {
	GameControl.hideObject("ArrowLeft");
	GameControl.showObject("ArrowRight");
	foreach (GameObject cell in CellList) {
	    iTween.MoveAdd(cell, Vector3.right*370, 1.0f);
	}
	level_set = 0;
	list_time = Time.time;
    }
}
    
 /// <summary>
 /// Lays out 3 rows of 7 buttons numbered from start_number. With start_number 22 the buttons are
 /// 22 to 42.
 /// </summary>
 private void createButtons(float curX, float curY, int start_number) {
    float start_X = curX;
    
    for (int i=0; i<3; i++) {
	for (int j=0; j<7; j++) {	
	    GameObject newButton = (GameObject)Instantiate(
		Button,
		new Vector3(curX, curY, 0),
		Quaternion.identity
	    );
		
	    UIButton button = (UIButton)newButton.GetComponent("UIButton");
	    button.scriptWithMethodToInvoke = this;
	    button.methodToInvoke = "loadLevel";
	    button.Number = start_number;
	    
	    SpriteText text = (SpriteText)newButton.transform.GetChild(0).GetComponent("SpriteText");
	    
	    // Levels whose "level<n>" preference equals 1 get a tinted label.
	    if (PlayerPrefs.GetInt("level"+start_number) == 1) {
		    text.color = Utils.createColor(100, 200, 11, 1f);			    
	    }
	    
	    text.Text = start_number.ToString();
	    
	    
	    CellList.Add(newButton);	    
	    // The step is the prefab's x scale plus offset, cut to an int. A scale of 30 with offset
	    // 40 moves each button 70 units right.
	    curX += (int)(Button.transform.localScale.x+offset);
	    start_number++;
	    
	}
	curY-=(int)(Button.transform.localScale.y+offset);
	curX=start_X;		
    }
}

void Update() {

    if (loading) {
	GameObject Curtain = GameObject.Find("Curtain");
	    // Above alpha 0.3 the loading sign appears. The scene changes only once updateCurtain has
	    // driven the curtain fully opaque.
	    if (Curtain.renderer.material.color.a > 0.3f) {
		GameControl.showObject("Loading");
		if (Curtain.renderer.material.color.a >= 1.0f) {
		Application.LoadLevel(2);
		loading = false;
		}
	    }
    }	
checkDeviceButtons();
checkTouch();
// Runs every frame, so selectedLevel keeps following the current touch or, on desktop, the mouse.
checkLevelTouch();
}

public void onButton() {
    // Allows at most one choice per two seconds, and none once a level has been chosen or is
    // loading.
    if ((Time.time - chooseTime > 2.0f) && (!choosed) && (!loading)) {
	chooseTime = Time.time;
	loadLevel();
    }
}

public void loadLevel() {
    // Refreshes selectedLevel from the current pointer before the range check, which accepts only
    // 1 to 42.
    checkLevelTouch();
    if ((selectedLevel > 0) && (selectedLevel < 43)) {
	GameControl.levelNumber = selectedLevel;
	loading = true;
	choosed = true;
	// Stops the fade-out started in Start so the fade to alpha 1 does not fight it.
	StopCoroutine("updateCurtain");
	StartCoroutine("updateCurtain", 1.0f);
	Debug.Log("load level!!!");

    }
}

public void toMenu() {
    
    GameObject windSound = GameObject.FindGameObjectWithTag("wind");
    if (!GameControl.mute && (windSound != null)) {
	windSound.audio.PlayOneShot(windSound.audio.clip);
    }    
    Application.LoadLevel("main_menu");
}

IEnumerator updateCurtain(float alfa) 
{	    
	GameObject Curtain = GameObject.Find("Curtain");
	float beginTime = Time.time;
	while ((Time.time-beginTime<5.0f)) {
		iTween.FadeTo(Curtain, alfa, 1.0f);
		// WaitForSeconds(0) resumes about every frame for five seconds.
		yield return new WaitForSeconds (0f);
	    }
    
}      
	

public string getParam(string name, string source) {
    // Returns source as given and does not read name.
    return source;
}



// Check device buttons
      public void checkDeviceButtons() 
	{
	    if (Input.GetKey(KeyCode.Escape)) 
	    { 
		if (Time.time-GameControl.last_press>1.0f) {
		    toMenu();
		    GameControl.last_press = Time.time;    
		}
	    }
	}

      private void checkTouch() {
	    bool touched = false;
	    
	    foreach(Touch touch in Input.touches) {		
		if(touch.phase == TouchPhase.Began) {
		    Ray guiRay = Camera.main.ScreenPointToRay(touch.position);
		    // Takes the world point 10 units along the camera ray. Points past x = ±145 count as
		    // the right or left arrow.
		    Vector3 touchPos = guiRay.GetPoint(10);
		    if (touchPos.x>145f) {Next();touched = true;};
		    if (touchPos.x<-145f) {Prev();touched = true;};
		    
		}
		// Only the first began touch that hits an arrow is handled.
		if (touched) break;
	    }
	    	
	    	Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector3 mousePos = mouseRay.GetPoint(10);
		if (Input.GetMouseButtonDown(0) && mousePos.x>145f) {Next();touched = true;};
		if (Input.GetMouseButtonDown(0) && mousePos.x<-145f) {Prev();touched = true;};
	}
      
	private void checkLevelTouch() {
	    bool touched = false;
	    // A began touch selects the first cell whose 35 by 35 area, as tested by
	    // GameControl.isInRect, holds the touch point. num counts cells from 1.
	    foreach(Touch touch in Input.touches) {		
		if(touch.phase == TouchPhase.Began) {
		    Ray guiRay = Camera.main.ScreenPointToRay(touch.position);
		    Vector3 touchPos = guiRay.GetPoint(10);
		    Debug.Log("Touch position:x:"+touchPos.x+"y:"+touchPos.y);
		    int num = 1;
		    foreach (GameObject cell in CellList) {
			if (GameControl.isInRect(touchPos.x, touchPos.y, cell.transform.position.x, cell.transform.position.y, 35f,35f)) {
				Debug.Log("In cell"+num);
				selectedLevel = num;
				
				touched = true;
				break;
			}
			num++;
		    }
		    
		}
		if (touched) break;
	    }
	    // On these desktop players the mouse position selects a level without a click, and
	    // onButton or loadLevel then confirms it.
	    if ((Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsWebPlayer) || (Application.platform == RuntimePlatform.OSXPlayer)) {
		Ray guiRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector3 touchPos = guiRay.GetPoint(10);
		int num =1;
		foreach (GameObject cell in CellList) {
			if (GameControl.isInRect(touchPos.x, touchPos.y, cell.transform.position.x, cell.transform.position.y, 35f,35f)) {
				selectedLevel = num;
				touched = true;
				break;
			}
			num++;
		    }		
	    
	    }
	}

}
