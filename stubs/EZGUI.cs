// Stand-in for the EZ GUI plug-in: SpriteText labels and UIButton buttons. Nothing is drawn. A button
// whose collider is enabled answers a touch that begins on it, or the host's tap, by calling
// methodToInvoke on scriptWithMethodToInvoke.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public string Text = "";
    public Color color = Color.white;
}

public class UIButton : MonoBehaviour
{
    public string Text = "";
    public Color color = Color.white;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public int Number;

    public void SetColor(Color c)
    {
        color = c;
    }

    public void Tap()
    {
        if (collider == null || collider.enabled)
            Engine.Invoke(scriptWithMethodToInvoke, methodToInvoke);
    }

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            BoxCollider box = collider as BoxCollider;
            if (touch.phase == TouchPhase.Began && box != null && box.enabled && box.Covers(touch.position))
                Tap();
        }
    }
}
