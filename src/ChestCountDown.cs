/*
 * Shows a countdown label for chests that ticks down only while gate mode is on and the game is
 * not paused. startTimeCount arms and shows it, stopTimeCount hides it, and once the remaining
 * whole seconds reach zero Update calls SpawnManager's ForceDestroyAllChest.
 */
using UnityEngine;

public class ChestCountDown : MonoBehaviour {

    public UILabel countDownLabel;
    bool isCountDown;
    float countDownTime;
    public Color[] timeColors;

	// Use this for initialization
	void Start () {
        gameObject.SetActive(isCountDown);
	}
	
	// Update is called once per frame
	void Update () {
	    if(isCountDown && GameManager.Instance.isGateMode && !GameManager.Instance.Paused)
        {
            countDownTime -= Time.deltaTime;
            // The cast truncates, so 10.7 seconds shows 10, and 0.9 already counts as zero and
            // takes the destroy branch.
            int timeLeft = (int)countDownTime;
            if(timeLeft <= 0)
            {
                SpawnManager.Instance.ForceDestroyAllChest();
                return;
            }
            else
            {
                showTimeCount(timeLeft);
            }
        }
	}
    private void showTimeCount(int countDown)
    {
        countDownLabel.text = UISupport.GetTimeCountDownString(countDown);
        // At 10 seconds or less the label takes timeColors[1], otherwise timeColors[0], so the
        // array needs at least two entries.
        if(countDown <= 10)
        {
            countDownLabel.color = timeColors[1];
        }
        else
        {
            countDownLabel.color = timeColors[0];
        }
    }
    public void startTimeCount(int countDown)
    {
        isCountDown = true;
        countDownTime = countDown;
        gameObject.SetActive(true);
        // A zero start is logged and then hidden through stopTimeCount, so nothing counts down.
        if(countDown == 0)
        {
            Debug.LogError("wrong chest count down time zero");
            stopTimeCount();
            return;
        }
        showTimeCount(countDown);
    }
    public void stopTimeCount()
    {
        isCountDown = false;
        gameObject.SetActive(false);
    }
}
