/*
 * Shows the frame rate on a label: Update sums timeScale/deltaTime per frame, and every half
 * second the coroutine writes the average to two decimals and resets both sums.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ShowFPS : MonoBehaviour {

	private int frames;
	private float accum;
	public UILabel fpsLabel;

	void Start ()
	{
		StartCoroutine(FPS());
	}
	
	void Update ()
	{
		accum += Time.timeScale/ Time.deltaTime;
		++frames;
	}
	
	IEnumerator FPS()
	{
		while(true)
		{
			fpsLabel.text = (accum/frames).ToString("f2");
			accum = 0;
			frames =0;
			yield return new WaitForSeconds(0.5f);
		}
	}
}
