/*
 * A serializable cell record with its position, size, integer status and arrow codes, and portal
 * data; setCord resets the three values the constructor sets.
 */
using UnityEngine;

[System.Serializable]
public class Cell {

    public int status = 0;
    public int arrow = 0;

    public float size;
    public float x;
    public float y;
    
    public bool hasPortal = false;
    public Sprite Portal;

    public Cell(float x, float y, float s) {
	this.x = x;
	this.y = y;
	this.size = s;
    }

    public void setCord(float x, float y, float s) {
	this.x = x;
	this.y = y;
	this.size = s;
    }

}
