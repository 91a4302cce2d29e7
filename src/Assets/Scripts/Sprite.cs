/*
 * Shows one frame of a sprite sheet for a client object. PlayAnim fetches an animation's frames
 * and fps from its SpriteManager, whose Update calls Step each frame to pick the frame from
 * elapsed time.
 */
using UnityEngine;

public class Sprite {

    public delegate void AnimCompleteDelegate();
    
    public GameObject client;
    public Vector3 position;
    public Vector2[] UV; //frame rectangle on the sheet
    
    private SpriteManager manager;
    private int drawLayer;
    private bool hidden;
    
    private int[] animation;
    private int fps;
    private int loops;
    private float animTime;
    private AnimCompleteDelegate animComplete;

    public Sprite(SpriteManager manager, GameObject client) {
	this.manager = manager;
	this.client = client;
    }

    public void setFrame(int frame) {
	UV = manager.getFrame(frame);
    }

    public void SetDrawLayer(int layer) {
	drawLayer = layer;
    }

    public void Hide() {
	hidden = true;
    }

    public void Activate() {
	hidden = false;
    }

    public void SetAnimCompleteDelegate(AnimCompleteDelegate del) {
	animComplete = del;
    }

    //loops: -1 - for ever, 0 - once
    public void PlayAnim(string name, int loops) {
	animation = manager.getAnimation(name, out fps);
	this.loops = loops;
	animTime = 0;
	setFrame(animation[0]);
    }

    public void Stop() {
	animation = null;
    }

    public void Step(float deltaTime) {
	if (animation == null) {
	    return;
	}
	animTime += deltaTime;
	// At 10 fps a 4-frame animation reaches its end at 0.4 s; with loops 2 it wraps twice,
	// subtracting 0.4 s each time, and at the end of the third play it stops on its last frame and
	// calls the completion delegate.
	int index = (int)(animTime*fps);
	if (index >= animation.Length) {
	    if (loops == 0) {
		setFrame(animation[animation.Length-1]);
		animation = null;
		if (animComplete != null) {
		    animComplete();
		}
		return;
	    }
	    if (loops > 0) {
		loops--;
	    }
	    animTime -= (float)animation.Length/fps;
	    index = index % animation.Length;
	}
	setFrame(animation[index]);
    }
}
