/*
 * Checks SpriteManager animation timing and Utils file reading and writing by driving the engine
 * clock with Engine.Run. Wave builds a manager whose only sprite bumps the shared completed
 * counter when an animation ends, so each animation test counts completions through it. The file
 * tests write a file with Utils or File, then read it back to check the parsed result.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// SpriteManager's animations and Utils' files.
public class ScriptTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this counter starts at zero every time.
    /// </summary>
    int completed;

    SpriteManager Wave()
    {
        SpriteManager wave = new GameObject("Wave").AddComponent<SpriteManager>();
        wave.settingFile = "frames/wave";
        wave.loadSettingFromFile();
        wave.AddAnimation(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, "start", 30);
        // Only this sprite, at index 0, is added, which is why getSprite(1) is null later.
        wave.AddSprite(new GameObject("client"), 0).SetAnimCompleteDelegate(() => completed++);
        return wave;
    }

    [Fact]
    public void AnimationPlayedOnceEndsOnItsLastFrameAndCallsItsDelegate()
    {
        SpriteManager wave = Wave();
        wave.getSprite(0).PlayAnim("start", 0);
        // The nine-frame animation has not ended after 0.2 s but has ended by 0.4 s, so the
        // delegate fires once, between these two runs.
        Engine.Run(0.2f);
        Assert.Equal(0, completed);
        Engine.Run(0.2f);
        Assert.Equal(1, completed);
        Assert.Equal(new[] { new Vector2(128, 128), new Vector2(192, 192) }, wave.getSprite(0).UV);
    }

    [Fact]
    public void LoopingAnimationGoesOnAndStopsOnlyWhenStopped()
    {
        SpriteManager wave = Wave();
        // A loop count of -1 keeps the animation repeating, so completed stays at zero.
        wave.getSprite(0).PlayAnim("start", -1);
        Engine.Run(1);
        Assert.Equal(0, completed);
        Vector2[] shown = wave.getSprite(0).UV;
        Engine.Run(0.04f);
        Assert.NotEqual(shown, wave.getSprite(0).UV);
        // A different manager stops the sprite, and its frame then stays fixed.
        new GameObject("other").AddComponent<SpriteManager>().StopAnimation(wave.getSprite(0));
        shown = wave.getSprite(0).UV;
        Engine.Run(0.1f);
        Assert.Equal(shown, wave.getSprite(0).UV);
    }

    [Fact]
    public void DeactivatedManagerHoldsItsAnimations()
    {
        SpriteManager wave = Wave();
        wave.getSprite(0).PlayAnim("start", 0);
        // While the manager is deactivated, its animation does not advance and the delegate does
        // not fire.
        wave.Deactivate();
        Engine.Run(1);
        Assert.Equal(0, completed);
        wave.Activate();
        Engine.Run(0.4f);
        Assert.Equal(1, completed);
        Assert.Null(wave.getSprite(1));
    }

    [Fact]
    public void TextureSettingReadsEachFrameRectangle()
    {
        List<Vector2[]> frames = Utils.loadTextureSetting("frames/cells");
        Assert.Equal(19, frames.Count);
        Assert.Equal(new[] { new Vector2(64, 192), new Vector2(128, 256) }, frames[16]);
        // The CRLF endings and trailing blank lines add no frames, so the count stays two.
        File.WriteAllText("Assets/Resources/frames/test.txt", "0:0,0,64,64;\r\n1:64,0,128,64;\r\n\r\n");
        Assert.Equal(2, Utils.loadTextureSetting("frames/test").Count);
    }

    [Fact]
    public void GetParamReadsTheNamedValue()
    {
        Assert.Equal("4", Utils.getParam("arrow", "status:3;arrow:4;"));
        Assert.Equal("3", Utils.getParam("status", "status:3;arrow:4;"));
    }

    [Fact]
    public void LoadObjectReadsTheLinesThatSaveObjectWrote()
    {
        Utils.saveObject(new List<string> { "status:2;arrow:0;", "status:0;arrow:3;" }, "./Assets/Resources/levels/test.txt");
        Assert.Equal(new List<string> { "status:2;arrow:0;", "status:0;arrow:3;" }, Utils.loadObject("levels/test"));
        // A line holding only a space is dropped.
        File.WriteAllText("Assets/Resources/levels/test.txt", "status:2;arrow:0;\n \n");
        Assert.Equal(new List<string> { "status:2;arrow:0;" }, Utils.loadObject("levels/test"));
    }

    [Fact]
    public void DeserializeObjectReadsTheObjectThatSaveObjectWrote()
    {
        // The object cast selects the overload that serializes one object rather than writing
        // lines.
        Utils.saveObject((object)new Score { GlobalScores = 120, levelCompleted = 3, GameTime = 75 }, "score.bin");
        Score score = (Score)Utils.deserializeObject("score.bin");
        Assert.Equal(new[] { 120, 3, 75 }, new[] { score.GlobalScores, score.levelCompleted, score.GameTime });
    }
}
