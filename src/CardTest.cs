/*
 * Shows one full-screen picture for a clicked menu button and hides it again. DisplayPic maps the
 * button name to a sprite name and activates the close button, the background and the matching
 * picture; ReturnTemple deactivates them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardTest : MonoBehaviour
{	
	
	public GameObject buttonGo;
	public List<GameObject> picList;
	public GameObject background;
	
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	
	public void DisplayPic(GameObject go)
	{   
		// An unrecognised name leaves this null, so every picture is hidden while the button and
		// background still appear.
		string pictureName = null;
		if(go.name.Equals("BaiFo")){
			pictureName = "ContentSprite0";
		}
		else if(go.name.Equals("Cards")){
			pictureName = "ContentSprite3";
		}
		else if(go.name.Equals("RobGems")){
			pictureName = "ContentSprite2";
		}
		else if(go.name.Equals("Train")){
			pictureName = "ContentSprite1";
		}
		buttonGo.SetActive(true);
		foreach(GameObject showPic in picList)
		{
			showPic.SetActive(showPic.name.Equals(pictureName));
		}
		background.SetActive(true);
	}
	
	private void ReturnTemple(){
		
		buttonGo.SetActive(false);
		foreach(GameObject showPic in picList)
		{
			showPic.SetActive(false);
		}
		background.SetActive(false);
	}
	
}
