using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Ability training. A training runs on the wall clock from its StartTime for costTime seconds,
/// also while the game is closed, so the trainings are kept in PlayerPrefs. Each frame the running
/// trainings get their progress and time left; one whose time is up ends: the trained level is
/// written to the save database and trainDelegate tells the screens. Only one skill trains at a
/// time (canTraining), and a training can be ended early (FinishTrain, the gem speed-up).
/// </summary>
public class TrainingManager : MonoBehaviour
{
    public delegate void TrainDelegate(TrainingAbility trainAbility);

    /// <summary>
    /// Called when a training ends, after its level is saved.
    /// </summary>
    public TrainDelegate trainDelegate;

    /// <summary>
    /// Called when a training starts.
    /// </summary>
    public TrainDelegate trainStart;

    const string TrainingsPrefsKey = "TrainingAbilities";

    // What a training keeps between runs; remainingTime and process are worked out again.
    class SavedTraining
    {
        public int heroID;
        public int AbilityID;
        public int level;
        public bool isUnlock;
        public bool isFUTE;
        public string abilityName;
        public string StartTime;
        public int costTime;
    }

    List<TrainingAbility> trainings;

    static TrainingManager _instance;

    public static TrainingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(TrainingManager)) as TrainingManager;
            }
            return _instance;
        }
    }

    void Awake()
    {
        LoadTrainings();
    }

    void Update()
    {
        UpdateTrainings();
    }

    /// <summary>
    /// The running training (the first one started), or null.
    /// </summary>
    public TrainingAbility trainingAbility
    {
        get
        {
            return Trainings.Count > 0 ? Trainings[0] : null;
        }
    }

    public bool hasTraining
    {
        get { return trainingAbility != null; }
    }

    /// <summary>
    /// The training queue has one place: a new skill can train only when nothing trains.
    /// </summary>
    public bool canTraining()
    {
        return !hasTraining;
    }

    public TrainingAbility getTrainingByID(int abilityID)
    {
        foreach (TrainingAbility training in Trainings)
        {
            if (training.AbilityID == abilityID)
            {
                return training;
            }
        }
        return null;
    }

    public bool checkAbilityIsTraining(int abilityID)
    {
        return getTrainingByID(abilityID) != null;
    }

    public bool isHeroTraining(int heroID)
    {
        foreach (TrainingAbility training in Trainings)
        {
            if (training.heroID == heroID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether the hero trains an ability of the given type (1 skill, 2 weapon, 3 armour), as the
    /// ability table gives the type of the level being trained.
    /// </summary>
    public bool isHeroTraining(int heroID, int abilityType)
    {
        HeroAbilityTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable) as HeroAbilityTable;
        foreach (TrainingAbility training in Trainings)
        {
            if (training.heroID != heroID)
            {
                continue;
            }
            HeroAbility ability = table.GetHeroAbilityByIDandLevel(training.AbilityID, training.level);
            if (ability != null && ability.type == abilityType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The progress (0 to 1) of the training of one of the given abilities, or 0 when none of them
    /// trains.
    /// </summary>
    public float caculateTrainPercent(int[] abilityIDs)
    {
        foreach (TrainingAbility training in Trainings)
        {
            if (Array.IndexOf(abilityIDs, training.AbilityID) >= 0)
            {
                return training.process;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Starts a training; one already running for the same ability is replaced.
    /// </summary>
    public void TrainNewAbility(TrainingAbility training)
    {
        TrainingAbility old = getTrainingByID(training.AbilityID);
        if (old != null)
        {
            Trainings.Remove(old);
        }
        training.isComplated = false;
        training.isNotification = false;
        Trainings.Add(training);
        UpdateProgress(training, DateTime.Now);
        SaveTrainings();

        OutLog.Instance.Log("TrainingManager: ability " + training.AbilityID + " of hero " + training.heroID + " trains to level " + training.level + " in " + training.costTime + "s");
        if (trainStart != null)
        {
            trainStart(training);
        }
    }

    /// <summary>
    /// Ends the ability's training now, whatever time is left: the trained level is saved and
    /// trainDelegate is called. Nothing happens when the ability doesn't train.
    /// </summary>
    public void FinishTrain(int abilityID)
    {
        TrainingAbility training = getTrainingByID(abilityID);
        if (training == null)
        {
            return;
        }
        Trainings.Remove(training);
        SaveTrainings();

        training.isComplated = true;
        training.complateTime = DateTime.Now.ToString();
        training.process = 1f;
        training.remainingTime = TimeSpan.Zero;

        bool openDB = !DataBaseManager.IsDBOpened;
        SaveAbilityLevel(training.heroID, training.AbilityID, training.level, training.isUnlock, training.isFUTE, openDB);

        OutLog.Instance.Log("TrainingManager: ability " + training.AbilityID + " of hero " + training.heroID + " reached level " + training.level);
        if (trainDelegate != null)
        {
            trainDelegate(training);
        }
        training.isNotification = true;
    }

    /// <summary>
    /// Sets an ability's level at once, without training (paid with scrolls or gems, or the first
    /// ability of a new save). needOpenDB is false when the caller has the database open already.
    /// </summary>
    public void UpLevelAbiltiyByGems(int heroID, int abilityID, int level, bool isUnlock, bool isFTUE, bool needOpenDB)
    {
        SaveAbilityLevel(heroID, abilityID, level, isUnlock, isFTUE, needOpenDB);
    }

    void SaveAbilityLevel(int heroID, int abilityID, int level, bool isUnlock, bool isFTUE, bool needOpenDB)
    {
        DataBaseManager.HeroAbilityLevel ability = new DataBaseManager.HeroAbilityLevel();
        ability.heroID = heroID;
        ability.AbilityID = abilityID;
        ability.learnedLevel = level;
        ability.isUnlock = isUnlock;
        ability.isFTUE = isFTUE;

        if (needOpenDB)
        {
            DataBaseManager.instance.OpenDB();
        }
        DataBaseManager.instance.UpgradeHeroAbility(ability);
        if (needOpenDB)
        {
            DataBaseManager.instance.CloseDB();
        }
    }

    void UpdateTrainings()
    {
        DateTime now = DateTime.Now;
        List<int> ended = new List<int>();
        foreach (TrainingAbility training in Trainings)
        {
            UpdateProgress(training, now);
            if (training.remainingTime <= TimeSpan.Zero)
            {
                ended.Add(training.AbilityID);
            }
        }
        foreach (int abilityID in ended)
        {
            FinishTrain(abilityID);
        }
    }

    // The start time is the local time string DateTime.Now.ToString() gives, so it is read back
    // in the same culture; one that can't be read counts from now.
    static void UpdateProgress(TrainingAbility training, DateTime now)
    {
        DateTime start;
        if (!DateTime.TryParse(training.StartTime, out start))
        {
            start = now;
            training.StartTime = now.ToString();
        }
        TimeSpan elapsed = now - start;
        if (elapsed < TimeSpan.Zero)
        {
            elapsed = TimeSpan.Zero;
        }
        TimeSpan cost = TimeSpan.FromSeconds(Mathf.Max(0, training.costTime));
        training.remainingTime = elapsed >= cost ? TimeSpan.Zero : cost - elapsed;
        training.process = cost <= TimeSpan.Zero ? 1f : Mathf.Clamp01((float)(elapsed.TotalSeconds / cost.TotalSeconds));
    }

    List<TrainingAbility> Trainings
    {
        get
        {
            if (trainings == null)
            {
                LoadTrainings();
            }
            return trainings;
        }
    }

    void LoadTrainings()
    {
        trainings = new List<TrainingAbility>();
        string saved = PlayerPrefs.GetString(TrainingsPrefsKey, string.Empty);
        if (saved.Length == 0)
        {
            return;
        }
        try
        {
            foreach (SavedTraining s in JsonMapper.ToObject<List<SavedTraining>>(saved))
            {
                TrainingAbility training = new TrainingAbility();
                training.heroID = s.heroID;
                training.AbilityID = s.AbilityID;
                training.level = s.level;
                training.isUnlock = s.isUnlock;
                training.isFUTE = s.isFUTE;
                training.abilityName = s.abilityName;
                training.StartTime = s.StartTime;
                training.costTime = s.costTime;
                UpdateProgress(training, DateTime.Now);
                trainings.Add(training);
            }
        }
        catch (Exception e)
        {
            OutLog.Instance.LogError("TrainingManager: the saved trainings can't be read: " + e.Message);
        }
    }

    void SaveTrainings()
    {
        List<SavedTraining> saved = new List<SavedTraining>();
        foreach (TrainingAbility training in Trainings)
        {
            SavedTraining s = new SavedTraining();
            s.heroID = training.heroID;
            s.AbilityID = training.AbilityID;
            s.level = training.level;
            s.isUnlock = training.isUnlock;
            s.isFUTE = training.isFUTE;
            s.abilityName = training.abilityName;
            s.StartTime = training.StartTime;
            s.costTime = training.costTime;
            saved.Add(s);
        }
        PlayerPrefs.SetString(TrainingsPrefsKey, JsonMapper.ToJson(saved));
        PlayerPrefs.Save();
    }
}
