/*
 * Quits the application when its button is clicked.
 */
using UnityEngine;

public class TableMD5ErrorControl : MonoBehaviour {
	
	public void OnBtClick(){
		
		Application.Quit();
	}
}
