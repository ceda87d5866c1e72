/*
 * On start, passes this object to the GameManager's TDM_InGameMenu.PlayerDead coroutine; meanwhile
 * damageTexture covers the full screen.
 */
using UnityEngine;

[System.Serializable()] public class PlayerDeadTDM : MonoBehaviour
{
	public Texture damageTexture;

	void  Start (){
		GameObject gm = GameObject.FindWithTag("GameManager");
		StartCoroutine(((TDM_InGameMenu)gm.GetComponent(typeof(TDM_InGameMenu))).PlayerDead(this.gameObject));
	}

	void  OnGUI (){
	GUI.DrawTexture( new Rect( 0,0,Screen.width,Screen.height ), damageTexture );
	
	}
}
