/*
 * Moves the character one step per call in one of four directions at a speed scaled by frame time,
 * or places it at a point. Initialize marks the player visible and out of game on the given cell.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public float ShamanSpeed = 20f; //Characters Speed
    
    public bool visible;
    
    public int curCell = 0;
    /// <summary>
    /// 1 up, 2 down, 3 right, 4 left; any other value leaves the player still.
    /// </summary>
    public int moveDirection;
    public int animDirection = 0;
    
    public bool teleport_flag = false;
    
    public bool mustStop = false;
    
    public bool inGame = false;
    

void Start() {
}

void Update() {	
}

public void Initialize(int cellNumber) {
    visible = true;
    
    curCell = cellNumber;
    
    inGame = false;
}

public void movePlayer() {
    
    // While teleport_flag is set this overload does nothing. The speed overload below ignores the
    // flag.
    if (!teleport_flag) {
    
	// Scaling by deltaTime keeps the speed per second steady. At 20 and 0.02 s each call moves 0.4
	// units.
	float moveSpeed = ShamanSpeed*Time.deltaTime;
	
	if (moveDirection == 1) {
	    gameObject.transform.Translate(Vector3.up*moveSpeed);
	} else if (moveDirection == 2) {
	    gameObject.transform.Translate(Vector3.down*moveSpeed);
	} else if (moveDirection == 3) {
	    gameObject.transform.Translate(Vector3.right*moveSpeed);
	} else if (moveDirection == 4) {
	    gameObject.transform.Translate(Vector3.left*moveSpeed);
	}
    }
}

public void teleport(float x, float y) {
    // Keeps the current z so the draw depth does not change.
    gameObject.transform.position = new Vector3(x, y, gameObject.transform.position.z);
    
}

/// <summary>
/// Same direction codes as the parameterless overload, but with the caller's speed and no teleport
/// check.
/// </summary>
public void movePlayer(float speed) {
    
    float moveSpeed = speed*Time.deltaTime;
    
    if (moveDirection == 1) {
	gameObject.transform.Translate(Vector3.up*moveSpeed);
    } else if (moveDirection == 2) {
	gameObject.transform.Translate(Vector3.down*moveSpeed);
    } else if (moveDirection == 3) {
	gameObject.transform.Translate(Vector3.right*moveSpeed);
    } else if (moveDirection == 4) {
	gameObject.transform.Translate(Vector3.left*moveSpeed);
    }
}

}
