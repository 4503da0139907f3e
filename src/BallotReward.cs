/*
 * Groups one UISprite and one UILabel so the Unity inspector can assign them as a pair.
 */
using UnityEngine;

[System.Serializable]
public class BallotReward {

	public UISprite content;
	public UILabel name;
}
