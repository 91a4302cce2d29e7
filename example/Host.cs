// The host that plays Unity's part for Fill Of Light HD: it builds the four scenes' objects in code (the
// engine's scene files are not written), runs the frames of the stand-in engine, and passes a user's
// commands, one a line on standard input, to the scripts. The commands are listed in README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code and interprets text commands, each of which acts on the
/// scene that is loaded or runs engine frames.
/// </summary>
public static class Host
{
    public static void Main()
    {
        // Makes relative file paths used while running resolve against the program's own folder
        // instead of the folder it was launched from.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Start();
        string line;
        // Reading stops once Engine.quit is true or input ends, when ReadLine returns null; a line
        // is read only after the previous one has been handled.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Do(line);
    }

    public static void Start()
    {
        Engine.Reset();
        // Scenes are registered by index and name, each with the method that creates its objects;
        // scene 0 is loaded and one frame is run before the first command is read.
        Engine.AddScene(0, "main_menu", MainMenuScene);
        Engine.AddScene(1, "level_chooser", LevelChooserScene);
        Engine.AddScene(2, "game", GameScene);
        Engine.AddScene(3, "highscores", HighscoresScene);
        Application.LoadLevel(0);
        Engine.Frame();
    }

    public static void Do(string line)
    {
        // Splitting at the first space only keeps the spaces inside rest, so 'type a b' types 'a',
        // ' ' and 'b'; an empty or blank line leaves words[0] empty and is ignored.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        // rest is split again to tell coordinates from names: 'tap 12.5 -40' touches the screen at
        // (12.5, -40), while 'tap Start' or 'tap 5 x' fails the two-number test and taps a button
        // by name.
        string[] point = rest.Split(' ');
        float x, y;
        // wait and tap coordinates parse with the invariant culture, so the decimal point is '.'
        // under any locale; a wait or cell argument that is not a number throws out of Do, and
        // 'key' with anything but escape is reported as an unknown command.
        if (words[0] == "wait")
            Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
        else if (words[0] == "tap" && point.Length == 2 && float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                 && float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            Engine.Touch(x, y);
        else if (words[0] == "tap")
            Tap(rest);
        else if (words[0] == "cell")
            Click(int.Parse(rest));
        else if (words[0] == "key" && rest == "escape")
            Engine.Press(KeyCode.Escape);
        else if (words[0] == "type")
            rest.ToList().ForEach(Engine.Type);
        else if (words[0] == "show")
            Console.Write(Show());
        else if (words[0] != "")
            Console.WriteLine("unknown command: " + line);
    }

    /// <summary>
    /// Taps a button by object name by calling its Tap directly, with no screen position involved;
    /// a missing object or one without a UIButton is only reported, and one frame runs either way.
    /// </summary>
    static void Tap(string name)
    {
        GameObject obj = GameObject.Find(name);
        UIButton button = obj == null ? null : obj.GetComponent<UIButton>();
        if (button == null)
            Console.WriteLine("no button " + name);
        else
            button.Tap();
        Engine.Frame();
    }

    /// <summary>
    /// When no shown cell has the ID, this is reported and Engine.Click still receives null.
    /// </summary>
    static void Click(int id)
    {
        CellControl cell = Engine.Shown().Select(o => o.GetComponent<CellControl>()).FirstOrDefault(c => c != null && c.ID == id);
        if (cell == null)
            Console.WriteLine("no cell " + id);
        Engine.Click(cell == null ? null : cell.gameObject);
    }

    // The scene's name, the text of every label and button shown on the screen (a coloured one marked *),
    // and in the game the board, one row a line.
    public static string Show()
    {
        List<string> lines = new List<string> { "scene " + Engine.scene };
        // Texts are grouped under the name of the object that owns them, so a button and its child
        // label share one line, as do objects that share a name.
        Dictionary<string, List<string>> texts = new Dictionary<string, List<string>>();
        foreach (GameObject o in Engine.Shown())
        {
            SpriteText label = o.GetComponent<SpriteText>();
            UIButton button = o.GetComponent<UIButton>();
            Vector3 at = o.transform.position;
            // A SpriteText wins over a UIButton on the same object; its text gets * when its
            // colour differs from opaque white in any of its four fields.
            string text = label != null ? label.Text + (label.color.Equals(Color.white) ? "" : "*") : button != null ? button.Text : "";
            // Empty texts, objects whose renderer is off, and positions beyond 180 in x or 120 in
            // y either way are skipped; the chooser's arrows at x = ±165 pass, an object at x =
            // 200 does not.
            if (text == "" || (o.renderer != null && !o.renderer.enabled) || Math.Abs(at.x) > 180 || Math.Abs(at.y) > 120)
                continue;
            // A text whose parent has a UIButton is filed under the parent, so the game's sound
            // label prints as bSound: sound off, while the button's own empty text is dropped.
            Transform owner = o.transform.parent != null && o.transform.parent.GetComponent<UIButton>() != null ? o.transform.parent : o.transform;
            string name = owner.gameObject.name;
            if (!texts.ContainsKey(name))
                texts[name] = new List<string>();
            texts[name].Add(text);
        }
        lines.AddRange(texts.Select(t => t.Key + ": " + string.Join(" | ", t.Value)));
        // The board is added only when an object named GameControl exists, and of the four scenes
        // only the game scene builds one.
        GameObject control = GameObject.Find("GameControl");
        if (control != null)
        {
            GameControl game = control.GetComponent<GameControl>();
            // Before the game is initialized, getPlayerCell is not called and shaman stays null.
            Cell shaman = game.initialized ? game.getPlayerCell() : null;
            List<CellControl> cells = Engine.Shown().Select(o => o.GetComponent<CellControl>()).Where(c => c != null).OrderBy(c => c.ID).ToList();
            // Each row takes Columns cells in ID order, and the test draws a shorter last row when
            // the count is not a multiple: 7 cells with 3 columns print lines of 3, 3 and 1.
            for (int row = 0; row * game.Columns < cells.Count; row++)
                lines.Add(string.Concat(cells.Skip(row * game.Columns).Take(game.Columns).Select(c => c.cell == shaman ? 'S' : Mark(c.cell))));
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    /// <summary>
    /// Status 0 indexes '.^&gt;v&lt;' by arrow, status 3 indexes '+--||x' by arrow, other statuses
    /// index ' o#+@' by status; so status 2 prints '#' and status 0 with arrow 1 prints '^', and an
    /// index past a string's end throws.
    /// </summary>
    static char Mark(Cell c)
    {
        if (c.status == 0)
            return ".^>v<"[c.arrow];
        if (c.status == 3)
            return "+--||x"[c.arrow];
        return " o#+@"[c.status];
    }

    static GameObject Make(string name, float x, float y)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, 0);
        obj.AddComponent<MeshRenderer>();
        return obj;
    }

    static GameObject Label(string name, float x, float y, string text)
    {
        GameObject obj = Make(name, x, y);
        obj.AddComponent<SpriteText>().Text = text;
        return obj;
    }

    /// <summary>
    /// The level chooser passes a null script here and then resizes the 60 by 20 collider to 35 by
    /// 35.
    /// </summary>
    static GameObject Button(string name, float x, float y, string text, MonoBehaviour script, string method)
    {
        GameObject obj = Make(name, x, y);
        obj.AddComponent<BoxCollider>().size = new Vector3(60, 20, 1);
        UIButton button = obj.AddComponent<UIButton>();
        button.Text = text;
        button.scriptWithMethodToInvoke = script;
        button.methodToInvoke = method;
        return obj;
    }

    static GameObject Tagged(GameObject obj, string tag)
    {
        obj.tag = tag;
        return obj;
    }

    static AudioSource Sound(string name, string tag)
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        AudioSource source = obj.AddComponent<AudioSource>();
        source.clip = new AudioClip { length = 120 };
        return Engine.Prefab(source);
    }

    static GameObject Prefab(string name)
    {
        return Engine.Prefab(Make(name, 0, 0));
    }

    static SpriteManager Sheet(string name, string file)
    {
        SpriteManager manager = new GameObject(name).AddComponent<SpriteManager>();
        manager.settingFile = "frames/" + file;
        return Engine.Prefab(manager);
    }

    /// <summary>
    /// Children are attached before the parent goes to Engine.Prefab: Tutorial(2, 2) gives
    /// Tutorial2, tagged tutorial, over labels Tutorial2.1 and Tutorial2.2 reading 'tutorial 2,
    /// part 1 of 2' and 'tutorial 2, part 2 of 2'.
    /// </summary>
    static GameObject Tutorial(int level, int parts)
    {
        GameObject tutorial = Tagged(Make("Tutorial" + level, 0, 0), "tutorial");
        for (int i = 1; i <= parts; i++)
            Label("Tutorial" + level + "." + i, 0, 20, "tutorial " + level + ", part " + i + " of " + parts).transform.parent = tutorial.transform;
        return Engine.Prefab(tutorial);
    }

    static GameObject Curtain()
    {
        return Make("Curtain", 0, 0);
    }

    static void MainMenuScene()
    {
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.Music = Sound("Music", "music").gameObject;
        menu.WindSound = Sound("WindSound", "wind").gameObject;
        Button("Start", 0, 40, "Start", menu, "startGame");
        Button("Scores", 0, 0, "Scores", menu, "toScores");
        Button("Exit", 0, -40, "Exit", menu, "exit");
        Curtain();
    }

    static void LevelChooserScene()
    {
        LevelChooser chooser = new GameObject("LevelChooser").AddComponent<LevelChooser>();
        GameObject button = Button("Button", 0, 0, "", null, "loadLevel");
        button.GetComponent<BoxCollider>().size = new Vector3(35, 35, 1);
        Label("Number", 0, 0, "").transform.parent = button.transform;
        chooser.Button = Engine.Prefab(button);
        chooser.MenuMusic = Sound("MenuMusic", "music").gameObject;
        Label("ArrowLeft", -165, 0, "<");
        Label("ArrowRight", 165, 0, ">");
        Label("Loading", 0, -100, "Loading...").renderer.enabled = false;
        Curtain();
    }

    static void GameScene()
    {
        // The object is named GameControl because CellControl and Show find the game by that name;
        // it also carries its own AudioSource with a 120-second clip.
        GameObject control = new GameObject("GameControl");
        control.AddComponent<AudioSource>().clip = new AudioClip { length = 120 };
        GameControl game = control.AddComponent<GameControl>();
        game.FieldPosX = -90;
        game.FieldPosY = 90;
        GameObject cell = Make("Cell", 0, 0);
        cell.transform.localScale = new Vector3(36, 36, 1);
        cell.AddComponent<BoxCollider>();
        cell.AddComponent<CellControl>();
        game.CellExample = Engine.Prefab(cell);
        game.ArrowPrefab = Prefab("Arrow");
        game.ParticlePrefab = Prefab("Particle");
        game.TreePrefab = Prefab("Tree");
        game.TreePrefab.transform.localScale = new Vector3(20, 20, 1);
        game.PortalExample = Tagged(Prefab("Portal"), "portal");
        game.SandBoom = Prefab("SandBoom");
        game.GameFieldMin = Prefab("GameFieldMin");
        game.GameFieldMax = Prefab("GameFieldMax");
        game.Tutorial1 = Tutorial(1, 4);
        game.Tutorial2 = Tutorial(2, 2);
        game.Tutorial3 = Tutorial(3, 2);
        game.CellAnimPrefab = Sheet("CellAnim", "cells");
        game.ShamanWalkPrefab = Sheet("ShamanWalk", "shaman_walk");
        game.ShamanAppearPrefab = Sheet("ShamanAppear", "shaman_start");
        game.ShamanStartBackPrefab = Sheet("ShamanStartBack", "shaman_start");
        game.ShamanStartFrontPrefab = Sheet("ShamanStartFront", "shaman_start");
        game.ShamanStartLeftPrefab = Sheet("ShamanStartLeft", "shaman_start");
        game.ShamanDeathPrefab = Sheet("ShamanDeath", "shaman_death");
        game.InterfacePrefab = Sheet("Interface", "interface");
        game.ForestPrefab = Sheet("Forest", "forest");
        game.PortalPrefab = Sheet("PortalAnim", "portal");
        game.WavePrefab = Sheet("Wave", "wave");
        game.WindPrefab = Sound("Wind", "wind");
        game.SoundDeath = Sound("SoundDeath", "Untagged");
        game.SoundStart = Sound("SoundStart", "Untagged");
        game.SoundWin = Sound("SoundWin", "win_sound");
        game.SoundPortal = Sound("SoundPortal", "temp_sound");
        game.Curtain = Curtain();
        new GameObject("Player").AddComponent<Player>().ShamanSpeed = 185;
        Make("MessagePanel", 0, 0);
        Label("Level", -150, 105, "Level:");
        Label("Score", -150, 90, "Score:");
        Label("Time", -150, 75, "Time:");
        Button("bPause", 150, 105, "Pause", game, "Pause");
        Button("bRestart", 150, 80, "Restart", game, "restart");
        Button("bContinue", 0, 20, "Continue", game, "Resume");
        Button("bMenu", 0, -10, "Menu", game, "Exit");
        Label("Sound", 0, -40, "sound off").transform.parent = Button("bSound", 0, -40, "", game, "muteSound").transform;
        Label("Paused", 0, 50, "Paused");
        Button("bPlay", 0, -100, "Play", game, "skipTutorial");
        Tagged(Label("Complete", 0, 40, "Level complete!"), "message");
        Tagged(Label("FinalScore", 0, 10, "Score earned:"), "message");
        Tagged(Button("bNext", 0, -30, "Next level", game, "loadNextLevel"), "message");
        Button("Check", -160, -105, "edit", game, "changeMode");
        Button("Number", -160, -80, "lvl:", game, "inputNumber");
        Button("Save", -160, -55, "save", game, "saveLevel");
    }

    static void HighscoresScene()
    {
        Highscores scores = new GameObject("Highscores").AddComponent<Highscores>();
        Label("Score", 0, 60, "Score:");
        Label("Time", 0, 35, "Time:");
        Label("Death1", 0, 10, "Deaths:");
        Label("Wins", 0, -15, "Wins:");
        Button("Menu", -100, -80, "Menu", scores, "toMenu");
        Button("Facebook", 0, -80, "Facebook", scores, "toFacebook");
        Button("Twitter", 100, -80, "Twitter", scores, "toTwitter");
        Curtain();
    }
}
