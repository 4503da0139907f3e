/*
 * Plays a scene-specific tutorial as a queue of prefabs. StartTutorial pauses the game, disables
 * child colliders and loads the queue for Level01 or Level21; then each first touch that ends in
 * Update shows the next prefab. When the queue runs out, Finished clears the prefabs, unpauses and
 * re-enables the colliders. In any other scene the queue stays empty, so the tutorial finishes as
 * soon as it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour
{


	public GameObject tutorialParent;
	public List<string> level01Sequence;
	public List<string> level21Sequence;

	private Queue<string> tutorialSequence = new Queue<string> ();
	/// <summary>
	/// True between StartTutorial and Finished; Update advances on touches only while it is set.
	/// </summary>
	private bool isPlayTutorial;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isPlayTutorial) {
			if (Input.touches.Length > 0 && Input.touches [0].phase == TouchPhase.Ended) {
				if (Input.touches [0].phase == TouchPhase.Ended) {
					PlayNextTutorial ();
				}
			}
		}
	}
	
	private void PlayNextTutorial ()
	{
		if (tutorialSequence.Count > 0) {
		
			// Destroy the prevence play's prefab
			foreach (Transform child in tutorialParent.transform) {
				GameObject.Destroy (child.gameObject);
			}
			
			// Instantiate the next play
			string tutorialSequenceItem = tutorialSequence.Dequeue ();
			// The child loop runs before Instantiate, so the new prefab is not among the destroyed
			// children. The path is Const.TutorialProfabPath plus the queued name.
			GameObject obj = (GameObject)Instantiate (Resources.Load (Const.TutorialProfabPath + tutorialSequenceItem));
			obj.transform.parent = tutorialParent.transform;
			obj.transform.localScale = new Vector3 (1, 1, 1);
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			
		} else {  	
			// Remove all the prefabs in the parent object
			// And resume the game 
			this.Finished ();
		}
	}
	
	private void GetLink ()
	{
		
	}
	
	public void StartTutorial ()
	{
		// Pause the game
		GameManager.Instance.Paused = true;
		
		// Disables every BoxCollider in this object's children while the tutorial runs. Finished
		// enables all of them again, including any that were already off before.
		BoxCollider[] boxCollider = GetComponentsInChildren<BoxCollider> ();
		foreach (var collider in boxCollider) {
			collider.enabled = false;
		}
		
		tutorialSequence.Clear ();
		
		if (Application.loadedLevelName.Equals ("Level01")) {
			foreach (var sequenceItem in level01Sequence) {
				tutorialSequence.Enqueue (sequenceItem);
			}
			
		} else if (Application.loadedLevelName.Equals ("Level21")) {
			foreach (var sequenceItem in level21Sequence) {
				tutorialSequence.Enqueue (sequenceItem);
			}
			
		}
		isPlayTutorial = true;
		this.PlayNextTutorial ();	
	}
	
	private void Finished ()
	{
		// Set isPlayTutorial to false
		isPlayTutorial = false;
		// Remove all the sub node
		foreach (Transform child in tutorialParent.transform) {
			GameObject.Destroy (child.gameObject);
		}
		GameManager.Instance.Paused = false;
		BoxCollider[] boxCollider = GetComponentsInChildren<BoxCollider> ();
		foreach (var collider in boxCollider) {
			collider.enabled = true;
		}
	}
}
