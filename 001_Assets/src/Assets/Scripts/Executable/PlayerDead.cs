/*
 * On start, passes this object to the GameManager's AU_InGameMenu.PlayerDead coroutine; meanwhile
 * damageTexture covers the full screen.
 */
using UnityEngine;

[System.Serializable()] public class PlayerDead : MonoBehaviour
{
	public Texture damageTexture;

	void  Start (){
		GameObject gm = GameObject.FindWithTag("GameManager");
		StartCoroutine(((AU_InGameMenu)gm.GetComponent(typeof(AU_InGameMenu))).PlayerDead(this.gameObject));
	}

	void  OnGUI (){
	GUI.DrawTexture( new Rect( 0,0,Screen.width,Screen.height ), damageTexture );
	
	}
}
