/*
 * Shows "current / total" waves in a label. Update polls SpawnManager every frame and rewrites the
 * label only when the wave index or the wave count changes. The handler on UIManager's static
 * enterLevelEvent also forces a refresh; it is added in Start and removed through OnDestroy.
 */
using UnityEngine;

public class WavesViewController : MonoBehaviour {

    public UILabel wavesLabel;
    private int waveNum;
    private int waveCount;

    private bool isLink;
    private TweenPosition tweenPosition;
	// Use this for initialization
	void Start () {
        GetLink();
        UIManager.enterLevelEvent += EnterLevel;
	}
	
	// Update is called once per frame
	void Update () {
        // The wave index is shown 1-based: index 0 is displayed as wave 1.
        int newWaveNum = SpawnManager.Instance.CurStartedWaveIndex + 1;
        int newWaveCount = SpawnManager.Instance.Waves.Count;
        if (newWaveNum != waveNum || newWaveCount != waveCount)
        {
            NewWave ();
        }

	}
    private void GetLink()
    {
        if (isLink) return; 
        isLink = false;
    }
    private void EnterLevel()
    {
        GetLink();
        NewWave();
    }
    private void NewWave()
    {
        waveNum = SpawnManager.Instance.CurStartedWaveIndex + 1;
        waveCount = SpawnManager.Instance.Waves.Count;
        // The shown number is capped at the total; for example, with 5 waves and index 5 the label
        // reads "5 / 5" instead of "6 / 5".
        if (waveNum > SpawnManager.Instance.Waves.Count) {
            wavesLabel.text = SpawnManager.Instance.Waves.Count.ToString() + " / " + SpawnManager.Instance.Waves.Count.ToString();
        } else {
            wavesLabel.text = "" + waveNum + " / " + SpawnManager.Instance.Waves.Count;
        }


    }

    /// <summary>
    /// Unity calls OnDestroy, not a method named Destory, so OnDestroy forwards to it.
    /// </summary>
    private void Destory()
    {
        // Removing the handler keeps the static event from calling into this destroyed component.
        UIManager.enterLevelEvent -= EnterLevel;
    }

    void OnDestroy()
    {
        Destory();
    }



}
