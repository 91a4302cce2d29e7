/*
 * Keeps a sheet's frame rectangles, read from settingFile by loadSettingFromFile, its named
 * animations with their fps, and the sprites drawn from it; while active, each Update steps every
 * sprite by the frame time. Frames must be loaded before AddSprite or PlayAnim look them up by
 * index, and an animation must be added before a sprite plays it, since both lookups throw on a
 * missing entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    public string settingFile; //Resources text file with the sheet's frames
    public List<Sprite> Sprites = new List<Sprite>();
    
    private List<Vector2[]> frames = new List<Vector2[]>();
    private Dictionary<string, int[]> animations = new Dictionary<string, int[]>();
    private Dictionary<string, int> animationFps = new Dictionary<string, int>();
    private bool active = true;

void Update() {
    if (active) {
	// Stepping a copy lets a completion callback add or remove sprites during the loop without
	// breaking the enumeration.
	foreach (Sprite sprite in Sprites.ToArray()) {
	    sprite.Step(Time.deltaTime);
	}
    }
}

public void loadSettingFromFile() {
    frames = Utils.loadTextureSetting(settingFile);
}

public void loadSetting() {
    loadSettingFromFile();
}

public Vector2[] getFrame(int frame) {
    return frames[frame];
}

public void AddAnimation(int[] animFrames, string name, int fps) {
    animations[name] = animFrames;
    animationFps[name] = fps;
}

public int[] getAnimation(string name, out int fps) {
    fps = animationFps[name];
    return animations[name];
}

public Sprite AddSprite(GameObject client, int frame) {
    Sprite sprite = new Sprite(this, client);
    sprite.setFrame(frame);
    Sprites.Add(sprite);
    return sprite;
}

public Sprite getSprite(int index) {
    if (index >= 0 && index < Sprites.Count) {
	return Sprites[index];
    }
    return null;
}

public void RemoveSprite(Sprite sprite) {
    Sprites.Remove(sprite);
}

public void ClearSprites() {
    Sprites.Clear();
}

public void Activate() {
    active = true;
}

public void Deactivate() {
    active = false;
}

public void UpdateCord() {
    foreach (Sprite sprite in Sprites) {
	sprite.position = sprite.client.transform.position;
    }
}

public void StopAnimation(Sprite sprite) {
    if (sprite != null) {
	sprite.Stop();
    }
}

}
