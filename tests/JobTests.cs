using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of the game, run through the host's scenes as a user would.
public class JobTests : GameTest
{
    [Fact]
    public void MainMenuPlaysMusicOpensChooserAndScoresAndQuits()
    {
        Do("wait 1");
        Assert.True(GameObject.FindGameObjectWithTag("music").audio.isPlaying);
        Do("tap Start", "wait 1");
        Assert.Equal("level_chooser", Engine.scene);
        Do("key escape", "wait 1", "tap Scores", "wait 1");
        Assert.Equal("highscores", Engine.scene);
        Do("tap Menu", "wait 1", "tap Exit");
        Assert.True(Engine.quit);
        // Resets the static press time as GameTest's constructor does before its Host.Start, so
        // the second start sees the same state as the first.
        GameControl.last_press = 0;
        Host.Start();
        Do("wait 2", "key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LevelChooserPagesMarksFinishedLevelsAndLoadsTheTouchedOne()
    {
        // Saving level23 as 1 before the chooser opens is what puts the star on the 23 button of
        // the second page.
        PlayerPrefs.SetInt("level23", 1);
        // The right-arrow tap made half a second after opening still leaves the first page in
        // place, as the next assertion checks.
        Do("tap Start", "wait 0.5", "tap 170 0", "wait 2");
        Assert.Contains("Button(Clone): 1 | 2 | 3 |", Host.Show());
        Do("tap 170 0", "wait 2");
        Assert.Contains("Button(Clone): 22 | 23* | 24 |", Host.Show());
        Do("tap -170 0", "wait 2");
        Assert.Contains("Button(Clone): 1 | 2 | 3 |", Host.Show());
        // These two taps, half a second apart, end on the page that starts at 22, which shows the
        // left arrow and hides the right one.
        Do("tap 170 100", "wait 0.5", "tap -170 100", "wait 1.5");
        Assert.Contains("Button(Clone): 22 |", Host.Show());
        Assert.True(Shown("ArrowLeft") && !Shown("ArrowRight"));
        Do("key escape", "wait 1");
        Assert.Equal("main_menu", Engine.scene);
        // The point -79, 30 is the second button of the top row (n = 1, x = -120 + 41 × 1), so on
        // the second page it opens level 21 + 2 = 23.
        Do("tap Start", "wait 2", "tap 170 0", "wait 2", "tap -79 30", "wait 3");
        Assert.Equal("game", Engine.scene);
        Assert.Equal("Level: 23", Text("Level"));
    }

    [Fact]
    public void LevelLoadsFromItsFileWithCellsFlyingInAndForest()
    {
        OpenLevel(4);
        // Character 7 of each line of save4.txt picks the board character: '2' gives '#', any
        // other value gives '.'.
        Assert.Equal(string.Concat(System.IO.File.ReadAllLines("Assets/Resources/levels/save4.txt").Select(l => l[7] == '2' ? '#' : '.')), Board());
        foreach (CellControl c in Engine.Shown().Select(o => o.GetComponent<CellControl>()).Where(c => c != null))
            Assert.True(Vector2.Distance(c.transform.position, new Vector2(c.cell.x, c.cell.y)) < 1);
        Assert.Equal(55, Engine.Shown().Count(o => o.name == "Tree(Clone)"));
        Assert.Equal(new[] { "Level: 4", "Score: 0", "Time: 0" }, new[] { Text("Level"), Text("Score"), Text("Time") });
    }

    [Fact]
    public void TutorialStepsThroughItsPartsThenStartsTheLevel()
    {
        // On the first page the same point -79, 30 opens level 2, whose tutorial has two parts.
        Do("tap Start", "wait 2", "tap -79 30", "wait 2");
        Assert.True(Shown("Tutorial2.1") && !Shown("Tutorial2.2") && Shown("bPlay"));
        Do("tap bPlay");
        Assert.True(!Shown("Tutorial2.1") && Shown("Tutorial2.2"));
        Do("wait 2", "cell 0");
        Assert.False(Game.initialized);
        Do("tap bPlay", "wait 3");
        Assert.False(Shown("Tutorial2.2") || Shown("bPlay"));
        Assert.True(Game.allowPlay);
        Assert.Equal(25, Board().Length);
    }

    [Fact]
    public void ShamanSlidesUntilBlockedLightingSandWhileTimeCounts()
    {
        OpenLevel(4);
        Do("cell 0", "wait 1.5");
        Assert.Equal('S', Board()[0]);
        Do("cell 1", "wait 1");
        // One tap on the cell to his right makes him slide to cell 5, leaving 'o' on cells 0 to 4
        // and scoring 50.
        Assert.Equal("oooooS......", Board().Substring(0, 12));
        Assert.Equal("Score: 50", Text("Score"));
        Do("wait 1");
        Assert.Equal("Time: 2", Text("Time"));
    }

    [Fact]
    public void WinSavesTotalsBreaksTheBoardAndLoadsTheNextLevel()
    {
        OpenLevel(4);
        // Starting on cell 10, each letter taps the neighbouring cell, one row being Game.Columns
        // cells.
        Play(10, "druldrurdluldld");
        Do("wait 10");
        Assert.Equal(1, PlayerPrefs.GetInt("Win"));
        Assert.Equal(1, PlayerPrefs.GetInt("level4"));
        Assert.True(PlayerPrefs.GetInt("TotalScores") > 290 && PlayerPrefs.GetInt("TotalTime") > 20);
        Assert.Equal("", Board());
        Assert.Equal("Score earned: " + PlayerPrefs.GetInt("TotalScores"), Text("FinalScore"));
        Do("tap bNext", "wait 3");
        Assert.Equal("Level: 5", Text("Level"));
        Assert.Equal(36, Board().Length);
    }

    [Fact]
    public void WinningTheLastLevelGoesBackToTheChooser()
    {
        // Level 42 is the last grid place of the second page: n = 41 % 21 = 20, so x = -120 + 41 ×
        // 6 = 126 and y = 30 - 41 × 2 = -52.
        OpenLevel(42);
        Play(20, "urrdlululurdrdrdl");
        Do("wait 10", "tap bNext", "wait 1");
        Assert.Equal("level_chooser", Engine.scene);
        Assert.Equal(1, PlayerPrefs.GetInt("level42"));
    }

    [Fact]
    public void LosingCountsADeathAndStartsTheLevelAgain()
    {
        OpenLevel(4);
        Do("cell 0", "wait 1.5", "tap bRestart", "wait 1");
        Play(24, "d");
        Assert.Equal(1, PlayerPrefs.GetInt("Death1"));
        Do("wait 2");
        Assert.False(Game.initialized);
        Assert.DoesNotContain('o', Board());
    }

    [Fact]
    public void RestartPauseResumeMenuAndSound()
    {
        OpenLevel(4);
        Play(0, "r");
        Do("tap bRestart", "wait 1");
        Assert.DoesNotContain('o', Board());
        Play(0, "r");
        Assert.Equal("Time: 2", Text("Time"));
        // The clock still reads 2 after Continue, so the five seconds spent paused were not
        // counted.
        Do("key escape", "wait 5");
        Assert.True(Game.paused && Shown("bContinue"));
        Do("tap bSound");
        Assert.Equal("sound on", Text("Sound"));
        Do("tap bSound", "tap bContinue", "wait 0.1");
        Assert.Equal("sound off", Text("Sound"));
        Assert.Equal("Time: 2", Text("Time"));
        Do("wait 1", "key escape", "wait 1.2", "key escape", "wait 1");
        Assert.Equal("level_chooser", Engine.scene);
        // The point 3, 30 is level 4's button: n = 3, so x = -120 + 41 × 3 = 3.
        Do("wait 1", "tap 3 30", "wait 5", "tap bPause", "tap bMenu", "wait 1");
        Assert.Equal("level_chooser", Engine.scene);
        GameControl.mute = true;
        Host.Start();
        OpenLevel(4);
        Do("tap bPause", "wait 1", "tap bSound", "tap bContinue", "wait 1");
        Assert.False(Game.paused || Shown("bContinue"));
        // Engine.Report prints an exception thrown in a called script method, and GameTest
        // captures the console, so this checks that none was thrown in the whole run.
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void EditorChangesCellsAndSavesTheTypedLevel()
    {
        OpenLevel(4);
        Do("tap Check", "cell 0", "cell 0", "cell 1", "tap Number", "type 7", "tap Save", "tap Check", "cell 1");
        Assert.Equal("lvl:7", GameObject.Find("Number").GetComponent<UIButton>().Text);
        // save7.txt is written into the test's copied Assets folder, so the shipped file is
        // untouched.
        Assert.StartsWith("status:2;arrow:0;\nstatus:1;arrow:0;\n", System.IO.File.ReadAllText("Assets/Resources/levels/save7.txt"));
        Do("tap bRestart", "wait 1");
        Assert.StartsWith("#o", Board());
    }

    [Fact]
    public void HighscoresShowTotalsShareAndGoBack()
    {
        PlayerPrefs.SetInt("TotalScores", 120);
        PlayerPrefs.SetInt("Win", 3);
        Do("tap Scores", "wait 1", "tap Facebook", "tap Twitter");
        Assert.Equal("Score: 120", Text("Score"));
        Assert.Equal("Wins: 3", Text("Wins"));
        // OpenURL only prints "open " and the address, so the tweet link is checked in the
        // captured output; EscapeURL turns spaces into '+' and '>' into %3E.
        Assert.Contains("open http://twitter.com/intent/tweet?text=Fill+Of+Light+HD+++I+like+this+amazing+game!+Try+to+light+up+the+world!+%3E%3E%3EWins+%3A3%3E%3E%3EMy+Score%3A+120&", output.ToString());
        Assert.Contains("&name=Fill+Of+Light+HD&", output.ToString());
        Do("key escape", "wait 1");
        Assert.Equal("main_menu", Engine.scene);
    }
}
