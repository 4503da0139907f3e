/*
 * Drives the star and level-up effects. ShowUpStarView sets how many stars show and can reveal the
 * last one after a delay. ShowUpLevelEffectControl turns on the level effect and, after a delay,
 * plays its particles and shows the green frame. UpStateBool ties a star request to its delayed
 * animation, so a later non-animated call cancels it.
 */
using UnityEngine;
using System.Collections;

public class UpLevelAndStarEffect : MonoBehaviour {

	public GameObject[] starArray;
	
	public GameObject levelEffect2;
	public GameObject greenFrame;

	private bool UpStateBool;

	void Start () {
		if(greenFrame != null){
			greenFrame.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// With starCount 2 and three stars, stars 0 and 1 show and star 2 hides. With UpState true,
	/// star 1 turns transparent and its Animator starts after time seconds. UpState true needs a
	/// starCount of at least 1.
	/// </summary>
	public void ShowUpStarView(int starCount,bool UpState = true,float time = 0){

		for (var i = 0; i < starArray.Length; i++){

			if(i < starCount){
				starArray[i].SetActive(true);
				if(!UpState){
					starArray[i].GetComponent<UISprite>().color = new Color(1,1,1,1);
					starArray[i].transform.localScale = new Vector3(1,1,1);
					starArray[i].GetComponent<Animator>().StopPlayback();
					UpStateBool = false;
				}
			}else{
				starArray[i].SetActive(false);
			}
			starArray[i].GetComponent<Animator>().enabled = false;
		}
		starArray[0].transform.parent.GetComponent<UITable>().repositionNow = true; 		




		if(UpState){
			UpStateBool = true;
			starArray[starCount-1].GetComponent<UISprite>().color = new Color(1,1,1,0);
			StartCoroutine(PlayStarAnimation(starCount,time));
		}
	}

	private IEnumerator PlayStarAnimation(int starCount,float time){
		yield return new WaitForSeconds(time);
		if(UpStateBool)
			starArray[starCount-1].GetComponent<Animator>().enabled = true;

	}


	public void ShowUpLevelEffectControl(float time){
		// Nothing plays without greenFrame.
		if(greenFrame == null){
			return;
		}
		if(levelEffect2 != null){
			levelEffect2.SetActive(true);
		}
		if(greenFrame != null){
			greenFrame.SetActive(false);
			greenFrame.GetComponent<Animator>().enabled = false;
		}

		if(levelEffect2 != null || greenFrame != null){
			StartCoroutine(PlayLevelAnimation(time));
		}
	}


	private IEnumerator PlayLevelAnimation(float time){

		yield return new WaitForSeconds(time);


		if(levelEffect2 != null){
			levelEffect2.particleSystem.Play();
		}
		if(greenFrame != null){

			greenFrame.SetActive(true);
		}
		greenFrame.GetComponent<Animator>().enabled = true;

	}

	public void ClosePlaneInitEffect(){
		if(levelEffect2 != null){
			levelEffect2.SetActive(false);
		}
		if(greenFrame != null){
			greenFrame.SetActive(false);
		}
	}
}
