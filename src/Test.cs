/*
 * Debug component: K writes an empty log line and an error log, and L lets a held scene load
 * activate.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour {

    AsyncOperation asyn ;
    IEnumerator aa() 
    { 
        asyn = Application.LoadLevelAsync("TestPopUpUI"); 
        Debug.Log(1);
        // With activation held off, isDone stays false and progress stops below 1 until
        // allowSceneActivation becomes true, for example from the L key.
        asyn.allowSceneActivation = false;
        Debug.Log(2);
        while (!asyn.isDone)
        {
            Debug.Log( asyn.progress);
            yield return null;
        } 
        Debug.Log(3);
        asyn.allowSceneActivation = true;
        Debug.Log(4);
        yield return null;
    }
    void Update()
    { 
        if (Input.GetKeyUp(KeyCode.K))
        {
            OutLog.Instance.Log(string.Empty);
            Debug.LogError("1");
        }
        if (Input.GetKeyUp(KeyCode.L) && asyn != null)
        { 
            asyn.allowSceneActivation = true;
        }

    }
    void Start()
    {
    }
} 
