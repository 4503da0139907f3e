/*
 * Runs the countdown for one ability training. Train reads the cost from the hero property table
 * and starts the timer. Update refreshes the bar and label once per whole second. Reaching zero,
 * or a fast-train click, reports back to TrainingCntroller and hides the view.
 */
using UnityEngine;

public class TrainAbilityViewController : MonoBehaviour {

	bool  isReadTabel = false;
	HeorProperty heroPropertyTable;

	//UI
	public UISlider trainPrograssBar;
	public UILabel trainTime;
	public TrainingCntroller trainingController;
    public UILabel fastTrainGems;

	LevelAndCost cost;
    /// <summary>
    /// Total duration in seconds; trainSecond holds the last remaining second shown.
    /// </summary>
    private int trainSeconds = 0;
    private bool isTraining = false;
    private float trainBeaginTime;
    int trainSecond;

    void Start()
    {
	}

	void ReadTable(){
		if (isReadTabel) {
			return ;
		}
		isReadTabel = true;
		heroPropertyTable = (HeorProperty) Resources.Load ("Tables/HeroPropertyTable");
		heroPropertyTable.Init ();
	}

    void Update()
    {
        if (isTraining)
        {
            // Remaining time truncated to whole seconds. For example, a 120 s training started at
            // time 10 reads 30 at time 100.
            int differTime = (int)(trainBeaginTime + trainSeconds - Time.time);
            if (differTime != trainSecond)
            {
                trainSecond = differTime;
                updateTimer(trainSecond);
                if (trainSecond == 0)
                {
                    TrainComplate();
                }
            }
        }
    }

    void TrainComplate()
    {
        isTraining = false;
		trainingController.TrainComplate ();
		gameObject.SetActive (false);
	}

	private void updateTimer(int time){
		// Fraction elapsed: 120 seconds in total with 30 left gives 0.75.
		float value = (float)(trainSeconds - time)/(float)trainSeconds;
		trainPrograssBar.sliderValue = value;
		trainTime.text = "" + time;
	}

    //训练
	public void Train(AbilityAndLevel aal){
		ReadTable ();
		isTraining = true;
        
		trainBeaginTime = Time.time;
		gameObject.SetActive (true);

		cost = heroPropertyTable.GetCostByAbilityAndLevel (aal);
		
		trainTime.text = "" + cost.trainTime;

		// cost.trainTime is multiplied by 60, so a value of 2 becomes a 120-second countdown.
		trainSeconds = cost.trainTime*60;
		trainSecond = trainSeconds;
    }

	void ButtonOnClick(GameObject button){
		trainingController.FastTrain();
		gameObject.SetActive(false);
	}
}
