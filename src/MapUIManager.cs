/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class MapUIManager : MonoBehaviour {

	void Start () {
    }

    void Update () {
	
	}

}
