/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class onLevelButton : MonoBehaviour 
{

   void Start () 
   {
   }
   
   void Update () 
   {	
   }
}
