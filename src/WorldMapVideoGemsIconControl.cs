/*
 * Shows at most one random child as a video-gems icon on the world map. StartFly moves the visible
 * icon toward worldMapGemsTrans, grants 3 gems and hides it. Start hides all children first, so
 * only the random pick can be active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WorldMapVideoGemsIconControl : MonoBehaviour {


	public Transform worldMapGemsTrans;

	private Transform trans;
	private List<Transform> transArray;

	private GameObject showObj;

	// Use this for initialization
	void Start () {

		trans = gameObject.transform;
		transArray = new List<Transform>();

		foreach(Transform tf in gameObject.transform){
			transArray.Add(tf);
			tf.gameObject.SetActive(false);
		}
		int randomIndex = UnityEngine.Random.Range(0,transArray.Count-1);
		// When timeDistance returns true, the timestamp is reset to now and the frequency counter
		// to 3.
		if( ShowVideoControl.timeDistance( 12 , 0 ,"ShowVideoGetGemslastTime" )){
			PlayerPrefs.SetString("ShowVideoGetGemslastTime",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			PlayerPrefs.SetInt("ShowVideoGetGemsFrequency",3);
		}
		
		if( FyberManagerControl.Instance.mbeOffersStatus && TutorialManager.IsCompleteAllTutorial() ){
			transArray[randomIndex].gameObject.SetActive(true);
		}else{
			transArray[randomIndex].gameObject.SetActive(false);
		}
		
		// Runs after the offer check, so a counter of zero or less hides the icon even when offers
		// are available.
		if(PlayerPrefs.GetInt("ShowVideoGetGemsFrequency") <= 0 ){
			transArray[randomIndex].gameObject.SetActive(false);
		}
	}

	
	// Update is called once per frame
	void Update () {
		
	}


	public void StartFly(){
		foreach(Transform tf in trans){
			if(tf.gameObject.activeSelf){
				showObj = tf.gameObject;
			}
		}

		StartCoroutine("FlyGemsFun");
	}

	private IEnumerator FlyGemsFun(){

		yield return new WaitForSeconds(4f);
		
		PopupLayer.Instance.CloseAllModelViews();
		TweenPosition tweenPositionSmart = showObj.AddComponent<TweenPosition>();
		tweenPositionSmart.from = showObj.transform.localPosition;
		Transform _trans = worldMapGemsTrans;
		// Target x depends on worldMapGemsTrans: at x -624 it is 154; at x -724 it is
		// 154+100*0.7632 = 230.32.
		tweenPositionSmart.to =  new Vector3(154f+(-624f-_trans.localPosition.x)*0.7632f,432f,0f);
		tweenPositionSmart.duration = 0.5f;
		
		tweenPositionSmart.ResetToBeginning();

		TempleData.Instance.AddResource(StoreType.Gem, 3,true);

		yield return new WaitForSeconds(0.5f);
		showObj.SetActive(false);
		StopCoroutine("FlyGemsFun");
	}


}
