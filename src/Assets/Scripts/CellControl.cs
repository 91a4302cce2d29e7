/*
 * Turns a click on a board cell into a GameControl action: edit mode cycles the cell's status 0 to
 * 4, before play it places the player on a status-0 cell, and in play it steers toward a cell in
 * the player's row or column. Each accepted click then starts a wave there.
 */
using UnityEngine;

public class CellControl : MonoBehaviour
{
    public int ID;
    public Cell cell;

public void OnMouseDown() {
    GameControl game = (GameControl)GameObject.Find("GameControl").GetComponent("GameControl");
    
    if (!game.allowPlay || game.paused) {
	return;
    }
    
    if (game.EditMode) {
	game.setCellState(cell, (cell.status+1)%5);
    } else if (!game.initialized) {
	if (cell.status != 0) {
	    return;
	}
	game.InitializePlayer(ID);
    } else {
	Cell playerCell = game.getPlayerCell();
	if (!game.Shaman.inGame || game.Shaman.moveDirection != 0 || playerCell == null) {
	    return;
	}
	// A player at (2,3) and a click at (2,5) give direction 1; a diagonal click returns early.
	if (playerCell.x == cell.x && playerCell.y != cell.y) {
	    game.setMoveDirection(cell.y > playerCell.y ? 1 : 2);
	} else if (playerCell.y == cell.y && playerCell.x != cell.x) {
	    game.setMoveDirection(cell.x > playerCell.x ? 3 : 4);
	} else {
	    return;
	}
    }
    game.startWave(cell.x, cell.y);
}

}
