/*
 * Shows one ability training's progress: the slider from training.process, the remaining time, and
 * the gem cost to finish, with the free label replacing the cost when it is 0.
 */
using System;
using UnityEngine;

public class TrainingProgress : MonoBehaviour {
    public UILabel finishedCostGemsLable;
    public UILabel remanderText;
    public UISlider progressBar;

    public UILabel freeLabel;
    void Start() {
    }

    void Update() {
    }

    internal void setData(TrainingAbility training, HeroAbility ability) {
        progressBar.sliderValue = training.process;
        TimeSpan remainTime = training.remainingTime;
        // Whole remaining seconds, e.g. 1 day 2 h 3 m 4 s gives 86400 + 7200 + 180 + 4 = 93784.
        int remainSecond = remainTime.Days * 24 * 60 * 60 + remainTime.Hours * 60 * 60 + remainTime.Minutes * 60 + remainTime.Seconds;
        remanderText.text = UISupport.GetTimeString(remainSecond);
        finishedCostGemsLable.enabled = true;
        // The cost uses truncated TotalSeconds, equal to the sum above for non-negative spans.
        int finishGems = FinishTimeCostTable.CalcGemValue((int)remainTime.TotalSeconds);
        finishedCostGemsLable.text = finishGems.ToString();
        if (finishGems == 0) {
            freeLabel.enabled = true;
            finishedCostGemsLable.enabled = false;
        } else {
            freeLabel.enabled = false;
            finishedCostGemsLable.enabled = true;
        }
    }

    internal void reSet() {
        // Only the slider is cleared; the labels keep their last values.
        progressBar.sliderValue = 0;
    }
}
