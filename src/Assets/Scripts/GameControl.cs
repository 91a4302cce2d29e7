/*
 * Runs one level of a grid puzzle. It reads each cell's status and arrow from a level text file,
 * lays the cells out row by row, and glides them in from random spots. It then moves the player
 * sprite from cell to cell, fills cells, links portal pairs, decides win or loss, and drives
 * pause, sound, curtain and UI labels. Start builds every SpriteManager and then calls loadLevel.
 * From then on, Update and FixedUpdate poll movement, touch and keys, and the checkGameProgress
 * coroutine watches for the end of the level. CellList, CellObjectsList and the cellAnim sprites
 * are filled in the same order, so one index names the same cell in all three.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameControl : MonoBehaviour 
{
		/// <summary>
		/// Static, so it survives scene reloads. ReadLevel and RefreshLevel build the file name
		/// from it, checkGameProgress increments it on a win, and OnGUI can overwrite it from typed
		/// digits.
		/// </summary>
		public static int levelNumber = 1;
		/// <summary>
		/// Working origin of the top-left cell. loadLevel copies it from FieldPosX/FieldPosY and
		/// shifts it for the 5x5 boards.
		/// </summary>
		private float FieldX;
		private float FieldY;
		public float FieldPosX;
		public float FieldPosY;
		/// <summary>
		/// loadLevel overwrites Rows and Columns (5 for levels up to 3, otherwise 6). Every
		/// row/column calculation on CellList divides by Columns.
		/// </summary>
		public int Columns = 5;
		public int Rows = 5;
		/// <summary>
		/// Upper bound checked by loadNextLevel; past it the game exits to the menu scene instead
		/// of loading.
		/// </summary>
		private int MaxLevel = 42;
		/// <summary>
		/// Set by loadTutorial when a tutorial panel is put up. While set, cell movement waits for
		/// skipTutorial.
		/// </summary>
		public bool tutorial_flag;
		public int tutorial_part = 1;
		/// <summary>
		/// When false, setCellDirection turns a second crossing of a status-3 cell into arrow 5;
		/// when true the arrow is simply stored as given.
		/// </summary>
		public bool EditMode;
		/// <summary>
		/// Row-major board: cell (row, col) sits at index row * Columns + col.
		/// </summary>
		private List<Cell> CellList = new List<Cell>();
		/// <summary>
		/// Filled by loadArrows in the order up, down, left, right, so index 2 is left and index 3
		/// is right.
		/// </summary>
		private List<Sprite> HelpArrows = new List<Sprite>();
		private bool input_number;
		private float startTime;
		public GameObject CellExample;
		public GameObject ArrowPrefab;
		public GameObject ParticlePrefab;
		public GameObject TreePrefab;
		public GameObject PortalExample;
		public GameObject Tutorial1;
		public GameObject SandBoom;
		public GameObject Tutorial2;
		public GameObject Tutorial3;
		public GameObject Tutorial4;
		public GameObject GameFieldMin;
		public GameObject GameFieldMax;
		
		/// <summary>
		/// Clock origin for the Time label and the time part of the win score. ActivatePlayer
		/// resets it, and Resume pushes it forward by the length of a pause.
		/// </summary>
		private float level_start = 4.0f;
	
		public SpriteManager CellAnimPrefab;
		public SpriteManager ShamanWalkPrefab;
		public SpriteManager ShamanAppearPrefab;
		public SpriteManager InterfacePrefab;
		public SpriteManager ShamanStartBackPrefab;
		public SpriteManager ShamanStartFrontPrefab;
		public SpriteManager ShamanStartLeftPrefab;
		public SpriteManager ShamanDeathPrefab;
		public SpriteManager ForestPrefab;
		public SpriteManager PortalPrefab;
		public SpriteManager WavePrefab;
		
		private SpriteManager cellAnim;
		private SpriteManager shamanAnim;
		private SpriteManager shamanStart;
		private SpriteManager shamanStartBack;
		private SpriteManager shamanStartFront;
		private SpriteManager shamanStartLeft;
		private SpriteManager shamanDeath;
		private SpriteManager arrowAnim;
		private SpriteManager Forest;
		private SpriteManager Portal;
		private SpriteManager Wave;
		
		private GameObject GameField;
		private List<GameObject> CellObjectsList = new List<GameObject>();
		public GameObject Curtain;
		public AudioSource WindPrefab;
		private AudioSource Wind;
		public AudioSource SoundDeath;
		public AudioSource SoundStart;
		public AudioSource SoundWin;
		public AudioSource SoundPortal;
		public AudioSource TempSound;
		/// <summary>
		/// FadeCurtain keeps the handle of the curtain coroutine started when the end message
		/// appears.
		/// </summary>
		private Coroutine FadeCurtain;
		private int Scores;
		private int CellsFilled;
		/// <summary>
		/// FilledCell collects each cell the player enters in checkShamanMove, in visiting order.
		/// </summary>
		private List<Cell> FilledCell = new List<Cell>();
		private List<Vector3> DestroyCord = new List<Vector3>();
		private SpriteManager Interface;
		private bool end_level;
		private bool loose;
		private bool win;
		private bool moveCells;
		public bool allowPlay;
		private bool endGame;
		public Player Shaman;
		private bool arrow_loaded;
		/// <summary>
		/// While true, Update calls destroyLevel every frame, and each call sinks and removes at
		/// most the last remaining cell.
		/// </summary>
		public bool destroy;
		public bool initialized;
		private List<GameObject> TreeList = new List<GameObject>();
		/// <summary>
		/// Set by inputNumber; it makes loadNextLevel tear the current board down before loading
		/// the typed level.
		/// </summary>
		private bool load_level;
		
		public bool paused;
		private float pauseTime;
		public static bool mute;
		private GameObject[] messageList = new GameObject[5];
        /// <summary>
        /// portalEnter and portalExit are CellList indices chosen in checkShamanMove and read by
        /// teleportShaman.
        /// </summary>
        public int portalEnter;
        public int portalExit = 1;
        /// <summary>
        /// Indices of cells that currently show a portal, in the order activatePortal created them.
        /// </summary>
        private List<int> PortalIndexes = new List<int>();
        /// <summary>
        /// Position of the entry cell inside PortalIndexes; destroyPortals uses it to pick the
        /// Portal sprite to remove.
        /// </summary>
        private int portalEnterCode;
		/// <summary>
		/// Sand bursts made while the board sinks, kept so isContainCord can stop a second burst at
		/// the same spot.
		/// </summary>
		private List<GameObject> FinalBoomList = new List<GameObject>();
		public Score GlobalScore;
		/// <summary>
		/// Time of the last handled Escape press, used to ignore presses less than a second apart.
		/// </summary>
		public static float last_press;

		/// <summary>
		/// All SpriteManagers are created here before loadLevel runs, because loadLevel,
		/// createForest and setCellState use cellAnim, Forest and Portal straight away.
		/// </summary>
		void Start()
		{
				hideObject("bMenu");
				hideObject("bContinue");
				hideObject("bSound");
				hideObject("Paused");
                hideObject("bPlay");
				
				// Everything that moves or animates the player goes through this component, so the
				// scene must contain an object named "Player".
				Shaman = (Player)GameObject.Find("Player").GetComponent("Player");

				//cell animation
				cellAnim = (SpriteManager)Instantiate(CellAnimPrefab);
				cellAnim.loadSettingFromFile();
				
				//arrow animation
				arrowAnim = (SpriteManager)Instantiate(CellAnimPrefab, new Vector3(0, 0, -2.0f), Quaternion.identity);
				arrowAnim.loadSettingFromFile();
				
				//shaman walk animation
				shamanAnim = (SpriteManager)Instantiate(ShamanWalkPrefab);
				shamanAnim.loadSettingFromFile();
				// Four frames per direction. StopPlayer uses the second frame of each group (1, 5,
				// 9, 13) as the standing pose.
				shamanAnim.AddAnimation(new int[]{0, 1, 2, 3}, "down", 30);
				shamanAnim.AddAnimation(new int[]{4, 5, 6, 7}, "up", 30);
				shamanAnim.AddAnimation(new int[]{8, 9, 10, 11}, "right", 30);
				shamanAnim.AddAnimation(new int[]{12, 13, 14, 15}, "left", 30);
				
				//shaman start animation
				shamanStart = (SpriteManager)Instantiate(ShamanAppearPrefab);
				shamanStart.loadSetting();
				shamanStart.AddAnimation(new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 , 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22}, "start", 30);
				// Plays the appear frames in reverse, so leaving the board mirrors arriving on it.
				shamanStart.AddAnimation(new int[]{22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7,  6, 5, 4, 3, 2, 1, 0}, "exit", 30);
				
				//shaman start animation backward
				shamanStartBack = (SpriteManager)Instantiate(ShamanStartBackPrefab);
				shamanStartBack.loadSettingFromFile();
				shamanStartBack.AddAnimation(new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 , 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22}, "start", 30);
				shamanStartBack.AddAnimation(new int[]{22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7,  6, 5, 4, 3, 2, 1, 0}, "exit", 30);
				// Kept inactive until escapePlayer picks it for a win exit that faces this way.
				shamanStartBack.Deactivate();
				
				//shaman start animation front
				shamanStartFront = (SpriteManager)Instantiate(ShamanStartFrontPrefab);
				shamanStartFront.loadSettingFromFile();
				shamanStartFront.AddAnimation(new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 , 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22}, "start", 30);
				shamanStartFront.AddAnimation(new int[]{22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7,  6, 5, 4, 3, 2, 1, 0}, "exit", 30);
				shamanStartFront.Deactivate();
				
				//shaman start animation left
				shamanStartLeft = (SpriteManager)Instantiate(ShamanStartLeftPrefab);
				shamanStartLeft.loadSettingFromFile();
				shamanStartLeft.AddAnimation(new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 , 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22}, "start", 30);
				shamanStartLeft.AddAnimation(new int[]{22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7,  6, 5, 4, 3, 2, 1, 0}, "exit", 30);
				shamanStartLeft.Deactivate();
				
				//death animation
				shamanDeath = (SpriteManager)Instantiate(ShamanDeathPrefab);
				shamanDeath.loadSettingFromFile();
				shamanDeath.AddAnimation(new int[]{ 0,  1,  2,  3,  4,  5,  6,  7,  8,  9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28 , 29, 30, 31, 32, 33, 34, 35}, "death", 20);
				shamanDeath.Deactivate();
				
				//message panel
				Interface = (SpriteManager)Instantiate(InterfacePrefab);
				Interface.loadSettingFromFile();
				GameObject message_panel = GameObject.Find("MessagePanel");
				// The message panel becomes sprite 0 of Interface, on draw layer 2. It starts
				// hidden and Interface starts inactive.
				Interface.AddSprite(message_panel, 1);
				Interface.getSprite(0).SetDrawLayer(2);
				Interface.getSprite(0).Hide();
				Interface.Deactivate();
				
				//forest
				Forest = (SpriteManager)Instantiate(ForestPrefab);
				Forest.loadSettingFromFile();
				
				//portal
				Portal = (SpriteManager)Instantiate(PortalPrefab);
				Portal.loadSettingFromFile();
				Portal.AddAnimation(new int[]{0, 1, 2, 3, 4, 5}, "start", 6);
				
				//map wave
				Wave = (SpriteManager)Instantiate(WavePrefab);
				Wave.loadSettingFromFile();
				Wave.AddAnimation(new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8}, "start", 30);
				Wave.Deactivate();
				
				//array of complete game message
				messageList = GameObject.FindGameObjectsWithTag("message");

				foreach (GameObject message in messageList) 
				{
						message.gameObject.SetActiveRecursively(false);
				}

				// The player object is registered as sprite 0 in each of the shaman managers, so
				// getSprite(0) on any of them means the player. The walk manager starts on frame
				// 9, the standing-right pose.
				shamanAnim.AddSprite(Shaman.gameObject, 9);
				shamanAnim.getSprite(0).Hide();
				shamanStart.AddSprite(Shaman.gameObject, 0);
				shamanStart.getSprite(0).Hide();
				shamanDeath.AddSprite(Shaman.gameObject, 0);
				shamanDeath.getSprite(0).Hide();
				shamanStartBack.AddSprite(Shaman.gameObject, 0);
                shamanStartBack.getSprite(0).Hide();
				shamanStartFront.AddSprite(Shaman.gameObject, 0);
                shamanStartFront.getSprite(0).Hide();
				shamanStartLeft.AddSprite(Shaman.gameObject, 0);
                shamanStartLeft.getSprite(0).Hide();

				// GlobalScore is created fresh for each scene load.
				GlobalScore = new Score ();

                //read level from file
				loadLevel();

				// Creates the persistent counters that checkGameProgress later reads and
				// increments, if they are not there yet.
				if (! PlayerPrefs.HasKey ("TotalScores"))
						PlayerPrefs.SetInt ("TotalScores", 0);

				if (! PlayerPrefs.HasKey ("TotalTime"))
						PlayerPrefs.SetInt ("TotalTime", 0);

				if (! PlayerPrefs.HasKey ("Death1"))
						PlayerPrefs.SetInt ("Death1", 0);

				if (! PlayerPrefs.HasKey ("Win"))
						PlayerPrefs.SetInt ("Win", 0);
		
				// updateTime runs for the life of this object and refreshes the Time label every
				// 0.1 s.
				startTime = Time.time;
				updateScore ();	 
				StartCoroutine (updateTime ());

        // Any object tagged "music" is stopped so only this object's own clip plays during the
        // level.
        if (GameObject.FindGameObjectWithTag ("music") != null) {
            GameObject destroyMusic = GameObject.FindGameObjectWithTag ("music");
            var music = (AudioSource)destroyMusic.GetComponent ("AudioSource");
            music.Stop ();
        }

        // The wind sound outlives scene loads. An existing tagged one is reused; a new one is made
        // only when sound is not muted, so Wind can stay null, which Exit, Pause and Resume check.
        if (GameObject.FindGameObjectWithTag ("wind") != null) {
          DontDestroyOnLoad (GameObject.FindGameObjectWithTag ("wind"));
          Wind = GameObject.FindGameObjectWithTag ("wind").GetComponent<AudioSource> ();
        } else {
					if (!mute) {
            Wind = (AudioSource)Instantiate (WindPrefab);
          DontDestroyOnLoad (Wind.gameObject);
					}
        }

				// audio is the AudioSource on this same object, the music that SoundOn and
				// SoundOff fade.
				if (!mute) {
					audio.Play ();
				}
		}
		
		/// <summary>
		/// Rebuilds the whole board for levelNumber: field prefab, forest, cell data, cell
		/// positions, cell objects, tutorial and music fade.
		/// </summary>
		public void loadLevel()
		{
				FinalBoomList = new List<GameObject>();
				arrow_loaded = false;
				initialized = false;
				updateLevel ();
				cellAnim.ClearSprites ();
                PortalIndexes = new List<int>();

				// Old cell objects are destroyed before the list is cleared, otherwise they would
				// stay in the scene with no reference to them.
				if (CellObjectsList.Count > 0) 
				{
						foreach (GameObject cell in CellObjectsList) 
						{
								Destroy(cell);
						}
				}

				CellObjectsList.Clear ();

				Destroy (GameField);

                if (levelNumber <= 3)
                {
                    GameField = (GameObject)Instantiate(GameFieldMin);
                }
                else
                {
                    GameField = (GameObject)Instantiate(GameFieldMax);
                }
                
				createForest();
				
				FieldX = FieldPosX;
				FieldY = FieldPosY;
				
				// Small boards are 5x5 and shifted 15 right and 20 down so they sit centred on the
				// smaller field.
				if (levelNumber <= 3) 
				{
						Rows = 5;
						Columns = 5;

                        FieldX += 15;
						FieldY -= 20;
				}
				else
				{
						Rows = 6;
						Columns = 6;
				}
				
				float tempY = FieldY;
				float tempX = FieldX;
				ReadLevel();
				
				// Lays cells out row by row, stepping one CellExample scale per column and down
				// one per row. For example, with scale 40 and origin (0, 0), index 7 on a 6-wide
				// board is row 1, col 1, placed at (40, -40). Indices past the end of CellList are
				// counted but skipped.
				int number = 0;
				for (int currentRow = 0; currentRow < Rows; currentRow ++)
				{            
						for (int j = 0; j < Columns; j ++)
						{
								if (number < CellList.Count) 
								{
										Cell cell = CellList[number];
										cell.setCord(tempX, tempY, CellExample.transform.localScale.x);
										tempX += CellExample.transform.localScale.x;
								}
								
								number++;
						}

						tempX = FieldX;
						tempY -= CellExample.transform.localScale.y;
				}

				number = 0;
				foreach (Cell cell in CellList) {
						if (cell != null) {
								
								// Each cell object starts at a random point within 700 units of
								// the origin; InitialMoveCells then glides it to its slot.
								float tempx = UnityEngine.Random.Range (-700, 700);
								float tempy = UnityEngine.Random.Range (-700, 700);
								
								Vector3 pos = new Vector3(tempx, tempy, 0);
								
								GameObject cellObject = (GameObject)Instantiate(CellExample, pos, Quaternion.identity);
								CellControl curCell = 
										(CellControl)cellObject.GetComponent("CellControl");
								// ID is the cell's position in CellList, which is also its index
								// in CellObjectsList and in the cellAnim sprites.
								curCell.ID = number;
								curCell.cell = cell;
								CellObjectsList.Add(cellObject);
								// The sprite must be added before setCellState and
								// setCellDirection, since both look up the sprite by the cell's
								// index.
								cellAnim.AddSprite (cellObject, 5);
								setCellState (cell, cell.status);
								setCellDirection (cell, cell.arrow);
								number ++;
						}
				}

				HideMessage(1);
				Shaman.inGame = false;
				// StopCoroutine by name, with any exception swallowed, so loading goes on
				// regardless.
				try 
				{
						StopCoroutine("updateCurtain");
				} 
				catch (Exception)
				{

				}
				
				tutorial_flag = false;
                loadTutorial();

				// With no tutorial, the fly-in starts at once; otherwise skipTutorial starts it
				// when the last panel is dismissed.
				if (!tutorial_flag)
				{
						startTime = Time.time;
						moveCells = true;            
						StartCoroutine(InitialMoveCells());
				}

				// A win jingle left over from the previous level is stopped and removed.
				GameObject destroyObject = GameObject.FindGameObjectWithTag ("win_sound");
				if (destroyObject != null)
				{
						destroyObject.audio.Stop();
						Destroy(destroyObject);
				}
		
				// The fade-out is cancelled first so it cannot fight the 3-second fade-in.
				StopCoroutine ("SoundOff");
				if (!mute) {
					StartCoroutine ("SoundOn", 3.0f);
				}
		}

		/// <summary>
		/// For levels 1 to 3 it instantiates that level's tutorial prefab, hides every panel after
		/// the first, records in PlayerPrefs that it was shown, makes the curtain opaque at once
		/// and shows the play button. Other levels just fade the curtain out.
		/// </summary>
		public void loadTutorial()
		{
				if (levelNumber > 0 && levelNumber <= 3)
				{				
    				bool isTutorial = false;
				
    				GameObject tutorial = null;
				
    				if (levelNumber == 1)
    				{
    						GameObject tutorial1 = (GameObject)Instantiate(Tutorial1);
    						hideObject(tutorial1.transform.GetChild(1).gameObject); 
    						hideObject(tutorial1.transform.GetChild(2).gameObject); 
    						hideObject(tutorial1.transform.GetChild(3).gameObject); 
    						PlayerPrefs.SetInt("tutorial1", 1);
    				}
					
    				if (levelNumber == 2)
    				{
    						GameObject tutorial2 = (GameObject)Instantiate(Tutorial2);
    						hideObject(tutorial2.transform.GetChild(1).gameObject);    
    						PlayerPrefs.SetInt("tutorial2", 1);
    				}
				
    				if (levelNumber == 3)
    				{
    						GameObject tutorial3 = (GameObject)Instantiate(Tutorial3);
    						hideObject(tutorial3.transform.GetChild(1).gameObject); 
    						PlayerPrefs.SetInt("tutorial3", 1);
    				}
				
    				if (!isTutorial)
    				{
    						tutorial_flag = true;
							// A duration of zero makes the curtain fully opaque immediately behind
							// the tutorial.
							iTween.FadeTo(Curtain, 1.0f, 0.0f);
    						showObject(tutorial);
                            showObject("bPlay");
    				}
    				else
    				{
    						StopCoroutine("updateCurtain");
    						StartCoroutine("updateCurtain", 0f);
    				}
				}
				else
				{
						StopCoroutine("updateCurtain");
						StartCoroutine("updateCurtain", 0f);
				}
		}

		/// <summary>
		/// Each call advances one tutorial panel. Level 1 has four panels, so parts 1 to 3 swap
		/// child i-1 for child i. Levels 2 and 3 have two panels.
		/// </summary>
		public void skipTutorial()
		{
				//hide or show windows
		
				GameObject tutorial = GameObject.FindGameObjectWithTag("tutorial");
		
				bool exit = false;
				if (tutorial != null)
				{
						if (levelNumber == 1)
						{            
								if (tutorial_part == 1)
								{
										hideObject(tutorial.transform.GetChild(0).gameObject);
										showObject(tutorial.transform.GetChild(1).gameObject);
								}
								else if (tutorial_part == 2)
								{
										hideObject(tutorial.transform.GetChild(1).gameObject);
										showObject(tutorial.transform.GetChild(2).gameObject);
								}
								else if (tutorial_part == 3)
								{
										hideObject(tutorial.transform.GetChild(2).gameObject);
										showObject(tutorial.transform.GetChild(3).gameObject);
								}
								else
								{
										// Resetting to 0 before the increment below leaves
										// tutorial_part at 1, ready for the next tutorial.
										exit = true;
										tutorial_part = 0;
								}
			
								tutorial_part++;
						}
						else if (levelNumber == 2 || levelNumber == 3)
						{
								if (tutorial_part == 1)
								{
										hideObject(tutorial.transform.GetChild(0).gameObject);
										showObject(tutorial.transform.GetChild(1).gameObject);
								}
								else
								{
										exit = true;
										tutorial_part = 0;
								}
			
								tutorial_part++;
						}
			
						// After the last panel the tutorial is destroyed, the curtain fades out
						// and the cells start flying in, just as loadLevel does when there is no
						// tutorial.
						if (exit)
						{
								hideObject(tutorial);
                                hideObject("bPlay");
								Destroy(tutorial);
								StartCoroutine("updateCurtain", 0.0f);
								startTime = Time.time;
								moveCells = true;
								StartCoroutine(InitialMoveCells());
						}
				}
		}
		
		/// <summary>
		/// Places 55 trees. The first 45 take x from Utils.getRandom with the field's horizontal
		/// span as the inner bounds. The last 10 take y from Utils.getRandom with the band between
		/// -100 and 100 as the inner bounds.
		/// </summary>
		public void createForest()
		{
				Forest.ClearSprites();
				
				if (TreeList.Count > 0) 
				{
						foreach (GameObject t in TreeList) 
						{
								Destroy(t);
						}
				}
				
				float width = Columns * CellExample.transform.localScale.x;
				
				TreeList = new List<GameObject>();
				
				for (int i = 0; i < 55; i ++) 
				{            
						float x = 0;
						float y = 0;
			
						bool intersection;
						int number = 0;
			
						// Rejection sampling: a spot is redrawn while it lies within 20 units of
						// any tree already placed.
						do 
						{
								intersection = false;
								
								float negative = 0;
								
								if (levelNumber <= 3) 
								{
										negative = 0;
								}                
								
								if (i < 45) 
								{
										x = Utils.getRandom(-180, FieldPosX - 20, FieldPosX + width - 10, 180);
										y = UnityEngine.Random.Range(-110, 110);                    
								} 
								else 
								{
										x = UnityEngine.Random.Range(-180, 180);
			
										y = Utils.getRandom(-110.0f, -100.0f - negative, 100.0f, 110.0f);
				
								}
            
								foreach (GameObject treeObject in TreeList) 
								{
										float d = Vector2.Distance(treeObject.transform.position, new Vector2(x, y));                
										if (d < 20) 
										{
												intersection = true;
										}
								}

								number ++;
								// After 30 failed tries the 31st spot is accepted even if it
								// overlaps, so the loop cannot run forever.
								if (number > 30) 
								{
										intersection = false;
								}
            
						}
						while(intersection != false);
            
						addTree(x, y);
				}
		
				Forest.Activate();
		
				// The trees go on draw layer 3, after every tree has been added.
				foreach (Sprite sp in Forest.Sprites) 
				{
						sp.SetDrawLayer(3);
				}
		}
		
		/// <summary>
		/// Each tree gets a random tilt of up to 10 degrees either way, a uniform scale of 1.0 to
		/// 1.2 times the prefab's, and one of frames 0, 1 or 2 (the integer Range excludes 3).
		/// </summary>
		private void addTree(float x, float y)
		{
				Quaternion qua = Quaternion.identity;
				qua.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-10.0f, 10.0f));                
				
				GameObject tree = (GameObject)Instantiate(TreePrefab, new Vector3(x, y, -4), qua);
				
				float ran1 = UnityEngine.Random.Range(1.0f, 1.2f);            
					
				float width = tree.transform.localScale.x;
				
				float final = width * ran1;
				
				tree.transform.localScale = new Vector3(final, final, final);
				
				int tree_frame = UnityEngine.Random.Range(0, 3);
				
				Forest.AddSprite(tree, tree_frame);
				
				TreeList.Add(tree);
		}

		/// <summary>
		/// Moves on to levelNumber, which checkGameProgress has already incremented on a win.
		/// Outside 1..MaxLevel it exits to the menu instead.
		/// </summary>
		public void loadNextLevel()
		{
				if (levelNumber > 0 && levelNumber <= MaxLevel) 
				{
						// When a level number was typed in, the board is sunk first by calling
						// destroyLevel until it clears destroy.
						if (load_level) 
						{ 
								destroyLevel();
								while (destroy) 
								{
										destroyLevel();
								}
						}

						HideMessage(1);
						loadLevel();
						Shaman.inGame = false;
		    			shamanStart.Deactivate();
		    			shamanStartBack.Deactivate();
		    			shamanStartFront.Deactivate();
		    			shamanStartLeft.Deactivate();
		    			shamanDeath.Deactivate();
		    			shamanAnim.getSprite(0).Hide();
						initialized = false;
						loose = false;
						win = false;
						end_level = false;
						CellsFilled = 0;
						Scores = 0;
						updateScore ();
				} 
				else 
				{
						Exit ();
				}
		}

		/// <summary>
		/// Called as the completion delegate of the death animation. It stops the progress check,
		/// resets the flags and score, and reloads only the cell states from the level file through
		/// RefreshLevel. The cell positions are left as they are.
		/// </summary>
		public void restart()
		{
				initialized = false;
				StopCoroutine("checkGameProgress");
				shamanAnim.StopAnimation(shamanAnim.getSprite(0));
				StopPlayer ();
				Shaman.inGame = false;
				shamanStart.StopAnimation(shamanStart.getSprite(0));
				shamanStart.Deactivate ();
				shamanStartBack.Deactivate ();
				shamanStartFront.Deactivate ();
				shamanStartLeft.Deactivate ();
				shamanDeath.Deactivate ();
				shamanAnim.getSprite (0).Hide ();

				foreach (Sprite arr in HelpArrows) 
				{
						arr.Hide();
				}

				arrowAnim.Deactivate ();               
				loose = false;
				win = false;
				end_level = false;
				CellsFilled = 0;
				Scores = 0;
				updateScore ();               
				RefreshLevel ();
		
				StopCoroutine ("SoundOff");
				if (!mute) {
					// Music fades back in over 8 seconds after the death fade-out.
					StartCoroutine ("SoundOn", 8.0f);
				}
		}

		/// <summary>
		/// Builds the four help arrows once, one cell size away from the player's current cell.
		/// They are parented to the player, so they follow each move. They stay hidden until
		/// StopPlayer shows the unblocked ones.
		/// </summary>
		void loadArrows()
		{
				arrowAnim.Activate ();
				if (HelpArrows.Count == 0) 
				{
						Cell curCell = getPlayerCell ();
						
						// If the player is not on a cell yet, nothing is built and arrow_loaded
						// stays false. InitializePlayer therefore positions the player before
						// calling this.
						if (curCell != null) 
						{
								GameObject arrowUp = (GameObject)Instantiate(ArrowPrefab, new Vector3(curCell.x, curCell.y + CellExample.transform.localScale.x, -2.0f), Quaternion.identity);                           
								arrowUp.transform.parent = Shaman.transform;                            
								HelpArrows.Add(arrowAnim.AddSprite(arrowUp, 15));
								HelpArrows [0].SetDrawLayer (2);
								HelpArrows[0].Hide();
								
								GameObject arrowDown = (GameObject)Instantiate(ArrowPrefab, new Vector3(curCell.x, curCell.y - CellExample.transform.localScale.x, -2.0f), Quaternion.identity);               
								arrowDown.transform.parent = Shaman.transform;                            
								HelpArrows.Add(arrowAnim.AddSprite(arrowDown, 18));
								HelpArrows [1].SetDrawLayer (2);
								HelpArrows[1].Hide();
								
								GameObject arrowLeft = (GameObject)Instantiate(ArrowPrefab, new Vector3(curCell.x - CellExample.transform.localScale.x, curCell.y, -2.0f), Quaternion.identity);               
								arrowLeft.transform.parent = Shaman.transform;                            
								HelpArrows.Add(arrowAnim.AddSprite(arrowLeft, 17));
								HelpArrows [2].SetDrawLayer (2);
								HelpArrows[2].Hide();
								
								GameObject arrowRight = (GameObject)Instantiate(ArrowPrefab, new Vector3(curCell.x + CellExample.transform.localScale.x, curCell.y, -2.0f), Quaternion.identity);               
								arrowRight.transform.parent = Shaman.transform;                            
								HelpArrows.Add(arrowAnim.AddSprite(arrowRight, 16));
								HelpArrows [3].SetDrawLayer (2);
								HelpArrows[3].Hide();
								
								arrow_loaded = true;
						}
				}
		}
		
		/// <summary>
		/// Only code 1 does anything. It hides the pause menu, shows every end message, writes the
		/// final score and hides the in-play labels.
		/// </summary>
		public void showMessage(int code)
		{
				if (code == 1) 
				{
						hideObject("bContinue");
						hideObject("bMenu");
						hideObject("bSound");
						hideObject("Paused");
						
						foreach (GameObject message in messageList) {
								message.SetActiveRecursively (true);
								message.renderer.enabled = true;

								if (message.transform.childCount > 0)
								{
										message.transform.GetChild(0).renderer.enabled = true;
								}
						}
						
						SpriteText text = (SpriteText)GameObject.Find("FinalScore").GetComponent("SpriteText");
						text.Text = "Score earned: " + Scores;

						hideObject("bPause");
						hideObject("bRestart");
						hideObject("Score");
						hideObject("Time");
				}
		}
		
		/// <summary>
		/// hideObject and showObject leave the object active and switch only its BoxCollider and
		/// MeshRenderer, recursively over its children. That keeps it findable by GameObject.Find,
		/// which skips inactive objects. An unknown name gives null and nothing happens.
		/// </summary>
		public static void hideObject(string name)
		{        
				GameObject obj = GameObject.Find(name);        
				hideObject(obj);
		}
		
		private static void hideObject(GameObject obj)
		{
				if (obj != null) 
				{
						if (obj.GetComponent("BoxCollider") != null) 
						{            
								obj.collider.enabled = false;
						}
						
						if (obj.GetComponent("MeshRenderer") != null) 
						{
								obj.renderer.enabled = false;
						}
						
						int count = obj.transform.GetChildCount();
						for (int i = 0; i < count; i ++) 
						{
								GameObject child = obj.transform.GetChild(i).gameObject;
								hideObject(child);
						}
				}
		}
		
		public static void showObject(string name)
		{        
				GameObject obj = GameObject.Find(name);        
				showObject(obj);
		}
		
		public static void showObject(GameObject obj)
		{
				if (obj != null) 
				{
						if (obj.GetComponent("BoxCollider") != null) 
						{            
								obj.collider.enabled = true;
						}
						
						if (obj.GetComponent("MeshRenderer") != null) 
						{
								obj.renderer.enabled = true;
						}
						
						int count = obj.transform.GetChildCount();
						for (int i = 0; i < count; i ++) 
						{
								GameObject child = obj.transform.GetChild(i).gameObject;
								showObject(child);
						}
				}
		}
		
		/// <summary>
		/// Only index 1 hides the messages and brings back the play labels. Any call also resumes
		/// the game if it is paused.
		/// </summary>
		public void HideMessage(int index)
		{
				if (index == 1) 
				{
						Interface.Deactivate ();
		
						foreach (GameObject message in messageList) {
								message.SetActiveRecursively (false);
								message.renderer.enabled = false;
				
								if (message.transform.childCount > 0)
								{
										message.transform.GetChild(0).renderer.enabled = false;
								}
						}
		
						showObject("bPause");
						showObject("bRestart");
						showObject("Score");
						showObject("Time");
				}
				
				if (paused) 
				{
						Resume ();
				}
		}

		/// <summary>
		/// Board sinking and player movement are checked every rendered frame.
		/// </summary>
		void Update()
		{
				if (destroy)
				{
						destroyLevel();
				}
				
				checkShamanMove();
		}
    
    /// <summary>
    /// Sprite positions are synced and touch and key input are polled at the fixed physics rate.
    /// </summary>
    void FixedUpdate()
    {
        
        shamanStart.UpdateCord();
        shamanStartBack.UpdateCord();
        shamanStartFront.UpdateCord();
        shamanStartLeft.UpdateCord();
        shamanDeath.UpdateCord();
        cellAnim.UpdateCord ();
        arrowAnim.UpdateCord ();
        shamanAnim.UpdateCord();
        Portal.UpdateCord();
        Wave.UpdateCord();
        checkTouch();
		checkDeviceButtons ();
    }

	/// <summary>
	/// Escape is debounced by one second through the static last_press. For example, a press at 5.0
	/// s pauses, a held key at 5.5 s is ignored, and at 6.1 s the game exits because it is now
	/// paused.
	/// </summary>
	public void checkDeviceButtons()
	{
		if (Input.GetKey (KeyCode.Escape)) 
		{
			if (Time.time - last_press > 1.0f) 
            {
				if (paused) 
				{
					Exit ();
				}
				else if (allowPlay)
				{
					Pause();
				}
				else
				{
					Exit();
				}

				last_press = Time.time;
		   }
	    }
	}

    /// <summary>
    /// Only touches that have just begun and hit a collider count. The point 10 units along the ray
    /// is tested against each cell's square, and the first match is handed to that cell's
    /// CellControl as a click.
    /// </summary>
    private void checkTouch()
    {
        bool end = false;
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {                                
                Ray ray = Camera.main.ScreenPointToRay(touch.position);                
                if (Physics.Raycast(ray))
                {
                    Vector3 pos = ray.GetPoint(10f);
                    Debug.Log("Touch position:x:" + pos.x + "y:" + pos.y);
                    
                    int number = 0;
                    foreach(Cell c in CellList)
                    {
                        if (isInRect(pos.x, pos.y, c.x, c.y, c.size, c.size))
                        {
                            Debug.Log("In cell" + number);
                            // Relies on CellObjectsList having the same order as CellList.
                            GameObject cellObject = CellObjectsList[number];                        
                            CellControl curCell = (CellControl)cellObject.GetComponent("CellControl");
                            curCell.OnMouseDown();
                            
                            end = true;
                            break;
                        }
                                
                        number ++;
                    }
                }
            }

            // At most one touch is handled per call.
            if (end)
            {
                break;
            }
        }
    }

	/// <summary>
	/// Each frame it moves every cell object toward its slot: at 100 units times deltaTime for the
	/// first 2 seconds, then 50.
	/// </summary>
	private IEnumerator InitialMoveCells()
	{
        while (moveCells)
        {
			int index = 0;
			foreach (GameObject co in CellObjectsList)
			{
				if (index < CellList.Count)
				{
					Cell dist = CellList [index];

					float speed = Time.deltaTime * 100f;
					if (Time.time - startTime > 2f) {
						speed = Time.deltaTime * 50f;
					}
				
					iTween.MoveUpdate(co, new Vector3(dist.x, dist.y, 0), speed);
				}
                
				index ++;
			}

			// Play is allowed after 2 s. From 2.5 s on, every status-4 cell gets a portal.
			// activatePortal ignores cells that already have one, so repeating this each frame is
			// harmless.
			if (Time.time - startTime > 2f) 
			{							
					allowPlay = true;
			}
			if (Time.time - startTime > 2.5f) 
			{							
					foreach (Cell tcell in CellList)
					{
                        if (tcell.status == 4)
                        {
                            int id = CellList.IndexOf(tcell);
                            activatePortal(id);
                        }
					}			
			}

			// The glide runs for 8 seconds, then the coroutine ends.
			if (Time.time - startTime > 8)
            {
				moveCells = false;
            }

			yield return new WaitForSeconds(0.00f);
        }       
	}
	
	/// <summary>
	/// Runs one sinking step per call. It takes the last remaining cell, pushes it toward z 20,
	/// leaves one sand burst at its x,y once it passes z 0, and removes its sprite and object once
	/// past z 15, so the next call moves on to the cell before it.
	/// </summary>
	private void destroyLevel()
	{
		Shaman.inGame = false;
		
		// Setting destroy makes Update keep calling this method every frame until the board is
		// empty.
		destroy = true;
		allowPlay = false;
		shamanStart.Deactivate();
		shamanStartBack.Deactivate();
		shamanStartFront.Deactivate();
		shamanStartLeft.Deactivate();
		shamanDeath.Deactivate();
		// The sprite count is used as the index into CellObjectsList, which assumes both were
		// filled cell for cell.
		int size = cellAnim.Sprites.Count - 1;
		
		if (size >= 0) 
		{
		    GameObject cellObject = CellObjectsList[size];	   
		    iTween.MoveUpdate (cellObject, new Vector3 (cellObject.transform.position.x, cellObject.transform.position.y, 20f), 1f);
		    if (cellObject.transform.position.z > 0) {
				if (!isContainCord(cellObject.transform.position.x, cellObject.transform.position.y)) {
		      FinalBoomList.Add((GameObject)Instantiate(SandBoom, new Vector3(cellObject.transform.position.x, cellObject.transform.position.y, 0), Quaternion.identity));
				}
		    }
		    if (cellObject.transform.position.z > 15f) {
		      cellAnim.RemoveSprite (cellAnim.getSprite (size));
		      Destroy (cellObject);
		    }   
		} 
		else 
		{
		    destroy = false;
		    showMessage (1);
		    FadeCurtain = StartCoroutine ("updateCurtain", 1f);
		}
	}

	/// <summary>
	/// Compares exact floats. The burst is created at the cell's own x and y, which do not change
	/// while it sinks, so later calls for the same cell match exactly. Destroyed bursts read as
	/// null and are skipped.
	/// </summary>
	public bool isContainCord(float x, float y)
	{
		foreach (GameObject go in FinalBoomList)
		{
			if (go != null)
			{
				Vector3 pos = go.transform.position;
				if (pos.x == x)
				{
					pos = go.transform.position;
					if (pos.y == y)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Every 0.1 s it checks whether the player stands still with all four directions blocked. If
	/// so, the level is lost when any cell still has status 0, or status 3 with an arrow below 5;
	/// otherwise it is won.
	/// </summary>
	private IEnumerator checkGameProgress() {
		while (!endGame) {
			yield return new WaitForSeconds (0.10f);
			Cell curCell = getPlayerCell ();

			if (Shaman.moveDirection == 0 && isPlayerBlocked (curCell, 1) && isPlayerBlocked (curCell, 2) && isPlayerBlocked (curCell, 3) && isPlayerBlocked (curCell, 4)) {
				foreach (Cell c in CellList) {
					if (c.status == 0 || (c.status == 3 && c.arrow < 5)) {
						loose = true;
						endGame = true;
						int death1 = PlayerPrefs.GetInt ("Death1");
						death1++;
						PlayerPrefs.SetInt ("Death1", death1);
						break;
					}
				}

				if (!loose) {
                    						if (!win) {                            
            							// Time bonus is the move score minus whole seconds since
            							// ActivatePlayer, floored at 0. For example, 15 cells give
            							// 150 points; after 40 s the bonus is 110, so Scores
            							// becomes 260.
            							int timeScores = Scores - (int)(Time.time - level_start);
            
                                        if(timeScores<0) {
                                            timeScores = 0;
                                        }
                                
                                        Scores += timeScores;
                                
                                        //total scores
                                        int TotalScores = PlayerPrefs.GetInt("TotalScores");                                
                                        TotalScores += Scores;
                                
                                        PlayerPrefs.SetInt("TotalScores", TotalScores);

                                        int TotalTime = PlayerPrefs.GetInt("TotalTime");
                                        int total = (int)(Time.time - level_start);
                                        if(total<0) {
                                            total = 0;
                                        }

                                        TotalTime += total;

                                        PlayerPrefs.SetInt("TotalTime", TotalTime);
                
                                        // Marks this level as completed in PlayerPrefs before
                                        // levelNumber moves on.
                                        PlayerPrefs.SetInt("level" + levelNumber, 1);
                                        int wins = PlayerPrefs.GetInt ("Win");
                                        wins ++;
                                        PlayerPrefs.SetInt ("Win", wins);
                                        levelNumber ++;
            					
            							moveCells = false;
            							win = true;            
            							
            							hideObject("bPause");
										hideObject("bRestart");
										hideObject("Score");
										hideObject("Time");
            
                                        // The exit animation plays first, and destroyLevel runs
                                        // when it completes, which sinks the board and then shows
                                        // the score.
                                        escapePlayer (destroyLevel, true);
                                
                                        Debug.Log("You Win!");
                                
                                        updateScore();
                                
                                        endGame = true;
                                
                                        StopCoroutine ("SoundOn");
										StartCoroutine ("SoundOff", 1.0f);
										if (!mute) {
											AudioSource sound = (AudioSource)Instantiate (SoundWin);
											sound.PlayOneShot (SoundWin.clip);
										}
								}
				} else {
						// On a loss the death animation plays, and restart runs when it completes.
						escapePlayer (restart, false);
						StopCoroutine ("SoundOn");
						StartCoroutine ("SoundOff", 0.5f);
						if (!mute) {
							AudioSource sound = (AudioSource)Instantiate (SoundDeath);
							sound.PlayOneShot (sound.clip);
						}
				}
			}
		}
	}

	private void updateScore() 
    {
		SpriteText text = (SpriteText)GameObject.Find("Score").GetComponent("SpriteText");
		text.Text = "Score: " + Scores;
	}
	
	/// <summary>
	/// Never ends; it runs until this object is destroyed.
	/// </summary>
	private IEnumerator updateTime() 
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            
            setLevelTime();
  		}
	}
	
	private void setLevelTime()
	{
		GameObject levelTimeObject = GameObject.Find("Time");
		
		if (levelTimeObject != null) 
		{
				SpriteText text = 
						(SpriteText)levelTimeObject.GetComponent("SpriteText");
				
				// Shows 0 until ActivatePlayer has set inGame and reset level_start.
				if (Shaman.inGame)
				{
						text.Text = "Time: " + (int) (Time.time - level_start);
				}
				else
				{
						text.Text = "Time: " + 0;
				}
		}
	}
	
	private void updateLevel() 
	{        
		SpriteText text = (SpriteText)GameObject.Find("Level").GetComponent("SpriteText");
		text.Text = "Level: " + levelNumber;
	}
	
	/// <summary>
	/// Re-issues the fade toward alfa every 0.01 s for 10 seconds. Callers stop the running copy by
	/// name first so two fades don't fight; that only works because it is started with a string
	/// name. A target of 0 then hides the curtain renderer.
	/// </summary>
	private IEnumerator updateCurtain(float alfa) 
    {
		Curtain = GameObject.Find("Curtain");
		
        if (!Curtain.renderer.enabled) 
		{
            Curtain.renderer.enabled = true;
        }
		
		float beginTime = Time.time;
		while (Time.time - beginTime < 10) {        
			iTween.FadeTo (Curtain, alfa, 1f);
			yield return new WaitForSeconds (0.01f);
		}
		
		if (alfa == 0) 
		{
			Curtain.renderer.enabled = false;
		}
	}
				
	/// <summary>
	/// Stores the status and picks the cell frame. Status 0 shows frame 0 and removes any portal.
	/// Status 1 shows frames 10 to 14 by arrow, status 2 shows 5 and status 3 shows 6. Status 4
	/// shows frame 0 and gets a portal only once play is allowed. Any other status is stored
	/// without changing the frame.
	/// </summary>
	public void setCellState(Cell c, int number)
	{	
			c.status = number;	
			
			// The cell must be in CellList, because its index selects the cellAnim sprite.
			int index = CellList.IndexOf(c);
			
			if (number == 0)
			{
					cellAnim.getSprite(index).setFrame(0);
                    if (c.hasPortal)
                    {
                        Portal.RemoveSprite(c.Portal);
                        PortalIndexes.Remove(index);
                    }
			}
			else if (number == 1)
			{
			   int frame = 10;
			   if (c.arrow == 1)
			   {
					frame = 11;
			   }
			   else if (c.arrow == 2)
			   {
					frame = 14;
			   }
			   else if (c.arrow == 3)
			   {
					frame = 12;
			   }
			   else if (c.arrow == 4)
			   {
					frame = 13;
			   }               
   			   cellAnim.getSprite(index).setFrame(frame);
			}
			else if (number == 2)
			{
			   int frame = 5;
			   cellAnim.getSprite(index).setFrame(frame);
			}
			else if (number == 3)
			{
			   int frame = 6;
			   cellAnim.getSprite(index).setFrame(frame);
			}
            else if (number == 4)
            {
                cellAnim.getSprite(index).setFrame(0);
                if (allowPlay)
                {
  			        activatePortal(index);
                }
            }
	}
    
    /// <summary>
    /// A portal object and sprite are made only once per cell index. It is placed 1 left and 8
    /// above the cell centre at z -1 and draws its animation on layer 1.
    /// </summary>
    private void activatePortal(int id)
    {
        Portal.Activate();
        if (!PortalIndexes.Contains(id))
        {
            Cell c = CellList[id];
			
            GameObject portalObject = (GameObject)Instantiate(PortalExample, new Vector3(c.x - 1, c.y + 8, -1.0f), Quaternion.identity);
			// The Portal sprite and the PortalIndexes entry are added together, so their positions
			// match for destroyPortals.
			Sprite portal = Portal.AddSprite(portalObject, 0);
            PortalIndexes.Add(id);
            c.hasPortal = true;
            c.Portal = portal;
            portal.SetDrawLayer(1);
            portal.PlayAnim("start", -1);
        }
    }

	//value 0 - no arrow
	//value 1 - up arrow
	//value 2 - down arrow
	//value 3 - right arrow
	//value 4 - left arrow
	public void setCellDirection(Cell c, int dir)
	{
			// A status-3 cell must be crossed on both axes. Outside EditMode, once it holds arrow
			// 1 to 4, any further positive direction makes it 5. For example, crossing right sets
			// arrow 3 (frame 8), and a later crossing up sets 5 (frame 9).
			bool flag = false;
			if (!EditMode && c.status == 3) 
			{
					if (c.arrow == 1 || c.arrow == 2 || c.arrow == 3 || c.arrow == 4)
					{
							if (dir > 0)
							{
									c.arrow = 5;
									flag = true;
							}
					}
			}
		
			// Otherwise dir is stored as given, so dir 0 clears the arrow.
			if (!flag) 
			{
					c.arrow = dir;
			}
					
			int frame = 0;
			if (c.status == 1) 
			{		
					if (c.arrow == 1) 
					{
							frame = 11;
					} 
					else if (c.arrow == 2) 
					{
							frame = 12;
					} 
					else if (c.arrow == 3) 
					{
							frame = 14;
					} 
					else if (c.arrow == 4) 
					{
							frame = 13;
					}
					else if (c.arrow == 0) 
	                {
							frame = 10;
					} 
			}
		
			if (c.status == 0) 
			{		
					if (c.arrow == 1) 
					{
							frame = 1;
					} 
					else if (c.arrow == 2) 
					{
							frame = 4;
					} 
					else if (c.arrow == 3) 
					{
							frame = 2;
					} 
					else if (c.arrow == 4) 
					{
							frame = 3;
					}
					else if (c.arrow == 0) 
					{
							frame = 0;
					}
			}
		
			if (c.status == 3)
			{
					if (c.arrow == 0)
					{
							frame = 6;
					}
					else if (c.arrow == 1)
					{
							frame = 7;
					}
					else if (c.arrow == 2)
					{
							frame = 7;
					}
					else if (c.arrow == 3)
					{
							frame = 8;
					}
					else if (c.arrow == 4)
					{
							frame = 8;
					}
					else if (c.arrow == 5)
					{
							frame = 9;
					}
			}
		
			int number = CellList.IndexOf(c);            
		
			// Only statuses 0, 1 and 3 get a frame here; for 2 and 4 setCellState's frame is kept.
			if (c.status == 0 || c.status == 3 || c.status == 1)
			{
					cellAnim.getSprite(number).setFrame(frame);
			}
	}
	
	public Cell getCell(int number)
	{
			if (number < CellList.Count) 
			{
					return CellList[number];
			}
			return null;
	}
	
	/// <summary>
	/// Turns the cell's index into row and column and steps one cell. For example, on a 6-wide
	/// board index 14 is row 2, col 2, and dir 3 gives getCell(2, 3), index 15. Directions outside
	/// 1 to 4 give null.
	/// </summary>
	public Cell getNextCell(Cell c, int dir)
	{
			int index = CellList.IndexOf(c);
			int col = index % Columns;
			int row = index / Columns;            

			Cell nextCell = null;            
			
			if (dir == 1)
			{
					nextCell = getCell(row - 1, col);
			}
			
			else if (dir == 2)
			{
					nextCell = getCell(row + 1, col);
			}
			
			else if (dir == 3)
			{
					nextCell = getCell(row, col + 1);
			}
			
			else if (dir == 4)
			{
					nextCell = getCell(row, col - 1);
			}
			
			return nextCell;
	}
	
	/// <summary>
	/// Returns true when movement in dir must stop here. That is the case for a missing cell, or an
	/// untouched status-0 cell that carries an arrow, where the player halts to be redirected.
	/// Otherwise it asks isPlayerBlocked.
	/// </summary>
	public bool isCellLast(Cell c, int dir)
	{
			if (c != null) 
			{
					if (c.status == 0 && c.arrow > 0) 
					{
							return true;
					} 
					return isPlayerBlocked(c, dir);
			} 
			return true;
	}
	
	/// <summary>
	/// The next step is blocked by the board edge, by status 1 or 2, or by a status-3 cell whose
	/// arrow is 5 or lies on the same axis as dir. Statuses 0 and 4 are passable.
	/// </summary>
	public bool isPlayerBlocked(Cell c, int dir)
	{
			Cell nextCell = getNextCell (c, dir);
			if (nextCell == null) 
			{
					return true;
			} 
			
			if (nextCell.status == 1 || nextCell.status == 2) 
			{
					return true;
			} 
			
			if (nextCell.status == 3) 
			{
					if(nextCell.arrow == 5) 
					{
							return true;
					} 
					
					else if (nextCell.arrow == 1 || nextCell.arrow == 2) 
					{
							if (dir == 1 || dir == 2) 
							{
									return true;
							}
					}
					
					else if (nextCell.arrow == 3 || nextCell.arrow == 4) 
					{
							if (dir == 3 || dir == 4) 
							{
									return true;
							}
					}
			}
    
			return false;
	}
	
	/// <summary>
	/// Bounds are checked because the flat index alone would wrap. For example, on a 6-wide board
	/// (row 1, col 6) gives index 12, which is really row 2, col 0.
	/// </summary>
	public Cell getCell(int row, int col)
	{
			int index = row * Columns + col;
			
			if (index >= CellList.Count) 
			{
					return null;
			}
			
			if (row >= Rows || row < 0 || col >= Columns || col < 0)
			{
					return null;
			}
			
			return CellList[index];
	}
	
	/// <summary>
	/// Resets only the frame, for status 0 or 1; other statuses are left untouched.
	/// </summary>
	public void returnInitialState(Cell c)
	{
			int number = CellList.IndexOf(c);
			int status = c.status;
			
			if (status == 0) 
			{
					cellAnim.getSprite(number).setFrame(0);
			} 
			
			else if (status == 1) 
			{
					cellAnim.getSprite(number).setFrame(5);
			}
	}
	
	/// <summary>
	/// Runs when the appear animation finishes. It switches the player to the walk sprite, marks
	/// the start cell as visited and starts the level clock. StopPlayer then shows the help arrows
	/// for that cell.
	/// </summary>
	public void ActivatePlayer()
	{
		shamanAnim.Activate();
		shamanAnim.getSprite (0).Activate ();
		shamanAnim.getSprite (0).setFrame (9);
		Shaman.inGame = true;
		shamanStart.StopAnimation(shamanAnim.getSprite(0));
		Cell curCell = getPlayerCell();
        setCellState(curCell, 1);
		shamanStart.Deactivate();
		StopPlayer();
        level_start = Time.time;
	}

    /// <summary>
    /// Teleports from portalEnter to portalExit. Both cells become visited with no arrow, the
    /// player's cell becomes the exit, and destroyPortals removes the portals shortly after.
    /// teleport_flag is raised only while this call runs.
    /// </summary>
    public void teleportShaman(int cell)
    {
		Shaman.teleport_flag = true;
		Debug.Log ("Start move Shaman");
        Cell tele = getCell(portalExit);
        Cell tempCell = getCell(portalEnter);
        setCellState(tempCell, 1);
        setCellDirection(tempCell, 0);
		Debug.Log ("Teleport cord" + tele.x + ";" + tele.y);
		Shaman.teleport (tele.x, tele.y);			
        Cell curCell = getCell(portalExit);        
        setCellState(curCell, 1);
        setCellDirection(curCell, 0);
        Shaman.curCell = portalExit;
        PortalIndexes.Remove(portalExit);
        StartCoroutine(destroyPortals());
		Shaman.teleport_flag = false;
		// A previous portal sound is destroyed before a new one is made, so only one exists at a
		// time.
		GameObject destroyObject = GameObject.FindGameObjectWithTag ("temp_sound");
		if (destroyObject != null) 
		{
				Destroy(destroyObject);
		}

		if (!mute) {
			TempSound = (AudioSource)Instantiate (SoundPortal);
			TempSound.PlayOneShot (TempSound.clip);
		}
    }
    
    /// <summary>
    /// After 0.1 s it removes only the entry portal's sprite. After another 0.3 s it clears all
    /// portal sprites, destroys every object tagged "portal" and forgets all portal indices.
    /// </summary>
    private IEnumerator destroyPortals()
    {
        yield return new WaitForSeconds(0.1f);
        Sprite s1 = Portal.getSprite(portalEnterCode);
        if (s1 != null)
        {
            Portal.RemoveSprite(s1);
        }        
        
        yield return new WaitForSeconds(0.3f);
        
        Portal.ClearSprites();
        Portal.Deactivate();
        GameObject[] portals = GameObject.FindGameObjectsWithTag("portal");
        foreach (GameObject p in portals)
        {
                Destroy(p);
        }
        PortalIndexes.Clear();
    }

    /// <summary>
    /// Runs every frame while the player moves. It handles portals first, then moves or stops the
    /// player at the right cell centre, then updates the state of a newly entered cell.
    /// </summary>
    public void checkShamanMove()
    {
        if (Shaman.moveDirection != 0)
        {
            Cell curCell = getPlayerCell();   
            int index = CellList.IndexOf(curCell);
            bool flag = false;
            if (PortalIndexes.Count >= 2)
            {
                if (PortalIndexes.Contains(index))
                {
                    portalEnter = index;
                    
                    // The exit is the first listed portal, unless the player entered that one, in
                    // which case it is the second. For example, with PortalIndexes [7, 20],
                    // entering 20 exits at 7 and entering 7 exits at 20.
                    portalEnterCode = PortalIndexes.IndexOf(portalEnter);
                    int p = 0;
                    if (portalEnterCode == 0)
                    {
                        p = 1;
                    }
                    portalExit = PortalIndexes[p];
                    Debug.Log("portal enter code" + portalEnterCode);
                    teleportShaman(portalEnter);
                    flag = true;
                }
            }
			
			if (!flag) {
                if (curCell != null)
                {
                    if (!isCellLast(curCell, Shaman.moveDirection))
                    {
                        Shaman.movePlayer();
                    }
                    else
                    {
                        // The player keeps moving until its position reaches the cell centre, then
                        // it is snapped there and stopped. Vertical checks use y + 2 because the
                        // player is drawn 2 units above the centre.
                        Shaman.mustStop = true;
                        Shaman.movePlayer();
                        if (Shaman.moveDirection == 3)
                        {
                            if (Shaman.transform.position.x >= curCell.x)
                            {
                                Shaman.transform.position = new Vector3(curCell.x, Shaman.transform.position.y, Shaman.transform.position.z);
                                StopPlayer();
                            }
                        }
                        if (Shaman.moveDirection == 4)
                        {
                            if (Shaman.transform.position.x <= curCell.x)
                            {
                                Shaman.transform.position = new Vector3(curCell.x, Shaman.transform.position.y, Shaman.transform.position.z);
                                StopPlayer();
                            }
                        }
                        if (Shaman.moveDirection == 1)
                        {
                            if (Shaman.transform.position.y - 2f >= curCell.y)
                            {
                                Shaman.transform.position = new Vector3(curCell.x, curCell.y + 2f, Shaman.transform.position.z);
                                StopPlayer();
                            }
                        }
                        if (Shaman.moveDirection == 2)
                        {
                            if (Shaman.transform.position.y - 2f <= curCell.y)
                            {
                                Shaman.transform.position = new Vector3(curCell.x, curCell.y + 2f, Shaman.transform.position.z);
                                StopPlayer();
                            }
                        }
                        if (Shaman.moveDirection == 0)
                        {
                            shamanAnim.StopAnimation(shamanAnim.getSprite(0));
                        }
                    }
                    
                    
                    // On entering a new cell: a status-0 cell becomes visited and adds 10 points,
                    // and a status-3 cell records the crossing direction. A status-0 cell with an
                    // arrow is skipped here until the player stops on it.
                    if (Shaman.curCell != index && Shaman.moveDirection != 0)
                    {
                        if (!(curCell.status == 0 && curCell.arrow > 0))
                        {
                            if (curCell.status == 0)
                            {
                                setCellState(curCell, 1);
                                CellsFilled++;
                                Scores+=10;
                                updateScore();
                            }
                            else
                            {
                                setCellDirection(curCell, Shaman.moveDirection);
                            }
                            
                            CreateLight(curCell, true);
                           
                            int ind = CellList.IndexOf(curCell);
                            if (Shaman.curCell != ind)
                            {
                                FilledCell.Add(curCell);
                                Shaman.curCell = ind;
                                Debug.Log("Shaman cell" + Shaman.curCell);
                            }
                        }
                    }
                    
                    // After stopping on an arrow cell, it marks the cell visited and sends the
                    // player on. Arrow and move codes are swapped for 2 and 3: arrow 2 moves in
                    // direction 3 and arrow 3 in direction 2.
                    if (Shaman.curCell == index && Shaman.moveDirection == 0 && Shaman.mustStop)
                    {
                        if (curCell.status != 3 && curCell.arrow > 0)
                        {	
                            setCellState(curCell, 1);                            
                            CreateLight(curCell, true);

                            Debug.Log("Shaman cell" + Shaman.curCell); 
                            int tdir = curCell.arrow;
                            if (curCell.arrow == 2)
                            {
                                tdir = 3;
                            }
                            if (curCell.arrow == 3)
                            {
                                tdir = 2;
                            }
                            setMoveDirection(tdir);
                            Shaman.mustStop = false;
                        }
                        
                    }
                }
                else
                {
                    // Off the board the player is simply stopped.
                    StopPlayer();
                }
            }
        }
    }
    
    /// <summary>
    /// Shows the standing frame for the last direction and commits the cell the player now stands
    /// on. It clears moveDirection, then shows the help arrow for each direction that isn't
    /// blocked.
    /// </summary>
    private void StopPlayer()
    {
        if (Shaman.moveDirection == 1)
        {
            shamanAnim.getSprite(0).setFrame(5);
        }
        else if (Shaman.moveDirection == 2)
        {
            shamanAnim.getSprite(0).setFrame(1);
        }
        else if (Shaman.moveDirection == 3)
        {
            shamanAnim.getSprite(0).setFrame(9);
        }
        else if (Shaman.moveDirection == 4)
        {
            shamanAnim.getSprite(0).setFrame(13);
        }
        Cell curCell = getPlayerCell();
        if (curCell != null)
        {
            int index = CellList.IndexOf(curCell);
            if (Shaman.curCell != index) 
            {
                Shaman.curCell = index;
                if (curCell.status == 0) 
                {
                    setCellState(curCell, 1);
                }
                if (curCell.status == 3) 
                {
                    setCellDirection(curCell, Shaman.moveDirection);
                }
            }
            
            Shaman.moveDirection = 0;

				if (HelpArrows.Count > 0) {
						if (!isPlayerBlocked (curCell, 1)) {
								HelpArrows [0].Activate ();
						} else {
								HelpArrows [0].Hide ();
						}

						if (!isPlayerBlocked (curCell, 2)) {
								HelpArrows [1].Activate ();
						} else {
								HelpArrows [1].Hide ();
						}

						// Direction 3 (right) uses HelpArrows[3] and direction 4 uses
						// HelpArrows[2], matching the order loadArrows built them in.
						if (!isPlayerBlocked (curCell, 3)) {
								HelpArrows [3].Activate ();
						} else {
								HelpArrows [3].Hide ();
						}

						if (!isPlayerBlocked (curCell, 4)) {
								HelpArrows [2].Activate ();
						} else {
								HelpArrows [2].Hide ();
						}
				}
        }
    }
   
    /// <summary>
    /// With shift, the particle is placed 30 units from the cell centre on the side the player came
    /// from. For example, moving right (3) puts it at x - 30.
    /// </summary>
    private void CreateLight(Cell cell, bool shift)
    {
        float x = 0;
        float y = 0;
        
        if (shift)
        {
            if (Shaman.moveDirection == 3)
            {
                x = - 30f;
            }
            if (Shaman.moveDirection == 4)
            {
                x = 30f;
            }
            if (Shaman.moveDirection == 1)
            {
                y = -30f;
            }
            if (Shaman.moveDirection == 2)
            {
                y = 30f;
            }
        }
        
        Instantiate(ParticlePrefab, new Vector3(cell.x + x, cell.y + y, -1), Quaternion.identity);   
    }
    
    /// <summary>
    /// Returns the first cell whose square contains the player, or null. The bounds are strict, so
    /// a point exactly on a border belongs to neither cell.
    /// </summary>
    public Cell getPlayerCell()
    {
        foreach (Cell cell in CellList)
        {
                if (isInRect(Shaman.transform.position.x, Shaman.transform.position.y, cell.x, cell.y, cell.size, cell.size)) 
                {
                        return cell;
                }
        }
        
        return null;
    }
	
	/// <summary>
	/// The player is positioned before loadArrows, which reads the current cell. ActivatePlayer
	/// runs when the appear animation ends, and the progress check starts here.
	/// </summary>
	public void InitializePlayer(int cell)
	{
		Shaman.Initialize(cell);
	
		Cell c = CellList[cell];
		Shaman.gameObject.transform.position = new Vector3(c.x, c.y + 2, -1);
		
		loadArrows();
		
			shamanStart.Activate ();
        	shamanStart.getSprite (0).SetAnimCompleteDelegate (ActivatePlayer);
        	shamanStart.getSprite (0).Activate ();
        	shamanStart.getSprite (0).PlayAnim ("start", 0);

        initialized = true;
        endGame = false;
	    StartCoroutine("checkGameProgress");
	}
    
	/// <summary>
	/// A win plays the exit animation facing the last walking direction. A loss plays the death
	/// animation. In both cases del runs when the animation completes, and the walk sprite is
	/// turned off.
	/// </summary>
	public void escapePlayer(Sprite.AnimCompleteDelegate del, bool win)
	{
        if (win)
        {
            if (Shaman.animDirection == 1)
            {
       		    shamanStartBack.Activate();
                shamanStartBack.getSprite(0).SetAnimCompleteDelegate(del);
                shamanStartBack.getSprite(0).PlayAnim("exit", 0);
            }
            else if (Shaman.animDirection == 2)
            {
         	    shamanStartFront.Activate();
                shamanStartFront.getSprite(0).SetAnimCompleteDelegate(del);    
                shamanStartFront.getSprite(0).PlayAnim("exit", 0);    
            }
            else if (Shaman.animDirection == 3)
            {
         	    shamanStart.Activate();
                shamanStart.getSprite(0).SetAnimCompleteDelegate(del);    
                shamanStart.getSprite(0).PlayAnim("exit", 0);
            }
            else if (Shaman.animDirection == 4)
            {
         	    shamanStartLeft.Activate();
                shamanStartLeft.getSprite(0).SetAnimCompleteDelegate(del);    
                shamanStartLeft.getSprite(0).PlayAnim("exit", 0);
            }
        }
        else
        {
     	    shamanDeath.Activate();
            shamanDeath.getSprite(0).SetAnimCompleteDelegate(del);    
            shamanDeath.getSprite(0).PlayAnim("death", 0);
        }
        shamanAnim.Deactivate();
	}
	
	/// <summary>
	/// Ignored when the first step is blocked. dir 0 is always ignored, because getNextCell returns
	/// null for it and isCellLast then reports blocked.
	/// </summary>
	public void setMoveDirection(int dir)
	{
			if (!isCellLast(getPlayerCell(), dir)) 
			{
					Shaman.moveDirection = dir;
					Shaman.animDirection = dir;
			
					if (dir == 1) 
					{
							shamanAnim.getSprite (0).PlayAnim ("up", -1);
					} 
					else if (dir == 2) 
					{
							shamanAnim.getSprite (0).PlayAnim ("down", -1);
					} 
					else if (dir == 3) 
					{
							shamanAnim.getSprite (0).PlayAnim ("right", -1);
					} 
					else if (dir == 4) 
					{
							shamanAnim.getSprite (0).PlayAnim ("left", -1);
					}

					// Starting a move hides the help arrows; StopPlayer shows them again.
					if (dir != 0) 
					{
							foreach (Sprite arr in HelpArrows) 
							{
									arr.Hide();
							}
					}
			}
	}
	
	/// <summary>
	/// Loads scene index 1 and stops the progress loop.
	/// </summary>
	public void Exit()
	{
      	if (!mute && (Wind != null)) {
			Wind.PlayOneShot(Wind.clip);
		}
		Application.LoadLevel(1);
		endGame = true;
	}

	/// <summary>
	/// Writes one "status:N;arrow:M;" line per cell in CellList order, the same format ReadLevel
	/// and RefreshLevel parse. The path points into the project's Resources folder.
	/// </summary>
	public void saveLevel() 
	{
			Debug.Log ("save level :" +  levelNumber);
			List<string> cells = new List<string> ();
			
			foreach (Cell c in CellList) 
			{
					string str = "status:" + c.status + ";arrow:" + c.arrow + ";";
					cells.Add(str);
			}
			
			Utils.saveObject (cells, "./Assets/Resources/levels/save" + levelNumber + ".txt");
	}

	/// <summary>
	/// Clears all portals, then re-applies status and arrow from the level file onto the existing
	/// cells in order. Extra lines are ignored. Since play is allowed by then, status-4 cells get
	/// their portals back at once.
	/// </summary>
	public void RefreshLevel()
	{

        GameObject[] portals = GameObject.FindGameObjectsWithTag("portal");
        Portal.ClearSprites();
        foreach (GameObject p in portals)
        {
                Destroy(p);
        }

        PortalIndexes = new List<int>();
        
		if (CellList.Count > 0)
		{
				List<string> cellLoad = Utils.loadObject ("levels/save" + levelNumber); 
		
				int index = 0;
				foreach (string c in cellLoad)
				{
						int statusNumber = int.Parse(Utils.getParam("status", c));
						int arrowStatus = int.Parse(Utils.getParam("arrow", c));
						if (index < CellList.Count) 
						{
								Cell cell = CellList [index];
								setCellState(cell, statusNumber);
								setCellDirection(cell, arrowStatus);
						}

						index ++;
				}
		}
	}

	/// <summary>
	/// Toggles digit capture in OnGUI and marks that loadNextLevel should tear down the board
	/// first.
	/// </summary>
	public void inputNumber()
	{
			input_number = !input_number;
			load_level = true;
	}

	/// <summary>
	/// While capturing, each typed digit is appended to the "Number" label and the text after the
	/// 4-character "lvl:" prefix is parsed into levelNumber. For example, "lvl:" plus 1 and 2 gives
	/// 12. At 7 characters the next digit resets the label to "lvl:", and non-digits are ignored.
	/// </summary>
	void OnGUI()
	{
			Event e = Event.current;
			
			if (input_number) 
			{				
					if (e.isKey) 
					{
							GameObject text = GameObject.Find("Number");
							UIButton label = (UIButton)text.GetComponent("UIButton");
							string str = Event.current.character.ToString();
							int number = 0;
							if (int.TryParse(str, out number)) 
							{					
									if (label.Text.Length < 7) 
									{										
											label.Text += number;
											int.TryParse(label.Text.Substring(4), out levelNumber);
											Debug.Log(levelNumber);
									} 
									else 
									{
											label.Text = "lvl:";
									}
							}
					}
			}
	}
		
	/// <summary>
	/// Tests a point against a rectangle given by its centre. For example, a cell at (100, 50) of
	/// size 40 covers x from 80 to 120 and y from 30 to 70, both ends excluded.
	/// </summary>
	public static bool isInRect(float x, float y, float rectX, float rectY, float rectW, float rectH) 
	{
			if (x > rectX - rectW/2 && x < rectX + rectW/2 && y < rectY + rectH/2 && y > rectY - rectH/2) 
			{
					return true;
			}
	
			return false;
	}

	/// <summary>
	/// Cells are created at (0, 0) with size 1; loadLevel gives them their real position and size
	/// through setCord. A line missing the status or arrow field makes int.Parse throw.
	/// </summary>
	public void ReadLevel()
	{
			CellList.Clear();
			
			List<string> cells = Utils.loadObject ("levels/save" + levelNumber);
			
			foreach (string str in cells) 
			{					
					Cell newCell = new Cell(0, 0 , 1);
					int statusNumber = int.Parse(Utils.getParam("status", str));
					int arrowStatus = int.Parse(Utils.getParam("arrow", str));
					newCell.status = statusNumber;
					newCell.arrow = arrowStatus;
					CellList.Add(newCell);
			}
	}
	
	public void changeMode()
	{
			GameObject text = GameObject.Find("Check");
			UIButton label = (UIButton)text.GetComponent("UIButton");
			EditMode = !EditMode;
			if (EditMode) {
					label.SetColor(Color.red);
			} else {
					label.SetColor(Color.white);
			}
	}
	
	/// <summary>
	/// Records the pause moment for Resume, dims the curtain to 0.9 and swaps the play labels for
	/// the pause menu. changeSound sets paused.
	/// </summary>
	public void Pause()
	{
		pauseTime = Time.time;
	
		if (!mute && (Wind != null)) {
			Wind.PlayOneShot (Wind.clip);
		}
		
		StopCoroutine ("updateCurtain");
		StartCoroutine ("updateCurtain", 0.9f);
		
		//menu
		showObject("bContinue");
		showObject("bMenu");
		showObject("Paused");
		showObject("bSound");
		
		//score
		hideObject("bPause");
		hideObject("bRestart");
		hideObject("Score");
		hideObject("Time");
		hideObject("Level");
		
		changeSound();
	}
	
	/// <summary>
	/// Adds the length of the pause to level_start so the clock and the time bonus leave it out.
	/// For example, level_start 10, paused at 30 and resumed at 45 gives level_start 25, so the
	/// label reads 20.
	/// </summary>
	public void Resume()
	{
		if (!mute && (Wind != null)) {
			Wind.PlayOneShot (Wind.clip);
		}
  		
     	StopCoroutine ("updateCurtain");
		StartCoroutine ("updateCurtain", 0f);
		
		//menu
		hideObject("bContinue");
		hideObject("bMenu");
		hideObject("Paused");
		hideObject("bSound");
		
		//score
		showObject("bPause");
		showObject("bRestart");
		showObject("Score");
		showObject("Time");
		showObject("Level");

		float spause = Time.time - pauseTime;
		level_start += spause;
		setLevelTime();

		changeSound();

		if (!mute && !audio.isPlaying) {								
				audio.Play ();						
		}
	}

	/// <summary>
	/// Toggles the static mute flag, which every sound call here checks. The button label names the
	/// action now available, so it reads "sound on" while muted.
	/// </summary>
	public void muteSound()
	{
		mute = !mute;
		
		try
		{
				GameObject sound = GameObject.Find("bSound");
				
				if (sound != null)
				{                
						GameObject text = sound.transform.GetChild(0).gameObject;
            
						SpriteText spriteText = (SpriteText)text.GetComponent("SpriteText");

						if (mute) 
						{
								spriteText.Text = "sound on";
						} 
						else 
						{
								spriteText.Text = "sound off";
						}
				}
		}
		catch (Exception)
		{
				
		}
	}

	/// <summary>
	/// Toggles paused and fades the music to match: out over 2 s when pausing, back in when
	/// resuming unless muted.
	/// </summary>
	public void changeSound()
	{
			if (paused) 
			{
					StopCoroutine ("SoundOff");
					if (!mute) {
						StartCoroutine ("SoundOn", 2f);
					}
					paused = false;
			} 
			else 
			{
					paused = true;
					StopCoroutine ("SoundOn");
					StartCoroutine ("SoundOff", 2f);
			}
	}
		
	/// <summary>
	/// Re-issues the fade toward 0 every 0.01 s until the volume reaches 0. Callers stop SoundOn
	/// first so the two fades don't fight.
	/// </summary>
	public IEnumerator SoundOff(float time) {
		while (audio.volume > 0.0f) {
			yield return new WaitForSeconds (0.01f);
			iTween.AudioTo (gameObject, 0f, 1f, time);
		}
	}
	
	/// <summary>
	/// Does nothing while muted; otherwise it re-issues the fade toward full volume until the
	/// volume reaches 1.
	/// </summary>
	public IEnumerator SoundOn(float time) {
			if (!mute) 
			{
					while (audio.volume < 1.0f)
			        {
							yield return new WaitForSeconds(0.01f);
							iTween.AudioTo(gameObject, 1f, 1f, time);
					}
			}
	}
    
    /// <summary>
    /// Uses one reusable "wave" object. The first call creates it, scales it to 30 and sets
    /// HideWave to run when the animation completes. Later calls just move it to the new spot and
    /// replay it.
    /// </summary>
    public void startWave(float x, float y)
    {
        if (Wave.Sprites.Count < 1) 
        {
			GameObject wav = new GameObject("wave");
			wav.transform.position = new Vector3(x, y, -1);
        	wav.transform.localScale = new Vector3(30, 30, 30);
			Wave.Activate();
			Wave.AddSprite(wav, 0);
			Wave.getSprite(0).SetDrawLayer(2);
			Wave.getSprite(0).Activate();
			Wave.getSprite(0).SetAnimCompleteDelegate(HideWave);            
			Wave.getSprite(0).PlayAnim("start", 0);   
		} else {				
			Wave.getSprite(0).client.transform.position = new Vector3(x, y, -1);
			Wave.Activate();            
        	Wave.getSprite(0).PlayAnim("start", 0);
		}
    }
    
    /// <summary>
    /// Called when the wave animation completes; the sprite stays registered for reuse by
    /// startWave.
    /// </summary>
    public void HideWave()
    {
        Wave.Deactivate();
    }
}
