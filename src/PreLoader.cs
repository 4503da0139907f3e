/*
 * Loads the game's configuration and unit assets in timed stages and reports progress between 0
 * and 1. loadGlobal clears the output dictionaries and queues two lists: Resources items, each
 * with a parse handler, and table types, each paired with a ConfigType key. It then starts a chain
 * of coroutines. Tables are created by reflection into allConfigs (progress 0 to 0.2), then each
 * Resources item is loaded and handed to its handler (0.2 to 0.4), then unit prefabs are read from
 * the UnitVisuals asset bundle (0.4 to 1.0). Finally LoadAllAssertComplete passes the dictionaries
 * to UnitManager and BuffResolver and calls onComplete. Later stages read tables back through
 * Configurations, which receives allConfigs in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using LitJson;
using Assets.Scripts.Public;

public class PreLoader : MonoBehaviour
{
    /// <summary>
    /// Used by the instance getter both to find an existing loader object and to name a new one.
    /// </summary>
    public const string preload_name = "PreLoader_GameObject"; 

    public GameObject myprefab;
    private static PreLoader _instance;
    private float loadingProgress;
    /// <summary>
    /// Called at the end of LoadAllAssertComplete with no null check, so it must be assigned before
    /// loading reaches that point.
    /// </summary>
    public CompleteCallback onComplete;

    private bool isStartLoad = false;
    private string loadingContentName = "Loading...";
    private int _curIndex = 0;
    /// <summary>
    /// Resources paths with their parse handlers; handlers may append to it while the single-asset
    /// stage is still iterating.
    /// </summary>
    private List<LoadItem> currentLoadList;

    /// <summary>
    /// Table types paired with the ConfigType key under which each created instance is stored in
    /// allConfigs.
    /// </summary>
    private List<KeyValuePair<Type, ConfigType>> excuteLoadTableList;
    private UnitVisualListTable unityVisualListTable;

	public TextAsset waveJsonFile;

    private AssetBundle unitVisualsAssetBundle;
    private bool isLoadUnitVisualsAssetBundleComplete = false;

    private int _index2 = 0;

	/// <summary>
	/// Unit type ID to visual prefab, filled with Dictionary.Add, so a repeated ID throws.
	/// </summary>
	public Dictionary<int, GameObject> m_UnitVisualPrebDict = new Dictionary<int, GameObject>();
	public Dictionary<int, Props> m_PropsDict = new Dictionary<int, Props>();

    public Dictionary<int, string[]> unitSoundTable = new Dictionary<int, string[]>();
    public Dictionary<int, BuffData> buffDataDict = new Dictionary<int, BuffData>();

    /// <summary>
    /// Maps a ConfigType to either a table object made in the text stage or a raw asset stored by
    /// parseTable; keys from both sources must differ because Hashtable.Add throws on an existing
    /// key.
    /// </summary>
    public Hashtable allConfigs = new Hashtable();

    int eventFrame = 100;
    int frameNum = 1000;

    /// <summary>
    /// Gate for the single-asset loop; handlers set it to true when they finish.
    /// </summary>
    bool canLoadNextSingleAsset = true;

    public static PreLoader instance
    {
        get {
            // Unity's bool conversion treats a destroyed component as false, so a loader lost with
            // its object is looked up or rebuilt.
            if( !_instance ) {
                var pre = GameObject.Find(preload_name);
                if (!pre) {
                    pre = new GameObject(preload_name);
                    _instance = pre.AddComponent<PreLoader>();
                    // Keeps the created loader alive across scene loads.
                    DontDestroyOnLoad(pre);
                } else {
                    // An existing object without a PreLoader component leaves _instance null.
                    _instance = pre.GetComponent<PreLoader>();
                }
            }
            return _instance;
        }
    }
    void Start()
    {
        // Dynamic3DModel and LoadAllAssertComplete look tables up through Configurations, so this
        // must have run before those stages.
        Configurations.Instance.allConfigs = allConfigs;
    }

    /// <summary>
    /// Set stage by stage: text tables cover 0 to 0.2, single assets 0.2 to 0.4, 3D models 0.4 to
    /// 1.0.
    /// </summary>
    public float LoadingProgress
    {
        get
        {
            return loadingProgress;
        }
    }

    public void loadGlobal()
    {
        // allConfigs is cleared in place, so the Hashtable object handed to Configurations in
        // Start stays the same one.
        m_UnitVisualPrebDict.Clear();
		m_PropsDict.Clear();
        allConfigs.Clear();
        unitSoundTable.Clear();
        buffDataDict.Clear();

        currentLoadList = new List<LoadItem>();
        // The second LoadItem argument becomes the param passed to the handler: null here, a
        // ConfigType for the table entries below.
        currentLoadList.Add( new LoadItem( "Units", null, parseUnitProps ) );
        currentLoadList.Add(new LoadItem("Tables/TextTable/unitSound", null, parseUnitSound));
        currentLoadList.Add( new LoadItem( "Buffs", null, parseBuffData ) );

        currentLoadList.Add(new LoadItem("Tables/EquipMentTable", ConfigType.EquipmentConfig, parseTable));
        currentLoadList.Add(new LoadItem("Tables/SkillTable", ConfigType.SkillConfig, parseTable));
        

        // Each type here is created by reflection in list order, so it needs a public
        // parameterless constructor and a public no-argument method named LoadTable.
        excuteLoadTableList = new List<KeyValuePair<Type, ConfigType>>();
        excuteLoadTableList.Add( new KeyValuePair<Type, ConfigType>( typeof( SymbolsTable ), ConfigType.Symbols ) );
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(CardTable), ConfigType.CardTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(CardAbilityTable), ConfigType.CardAbilityTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(CardAndAbilityTable), ConfigType.CardAndAbilityTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(ExperienceAndLevelTable), ConfigType.ExperienceTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(SkillAndResourceTable), ConfigType.SkillAndResourceTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(MonsterTable), ConfigType.MonsterTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(AllyTowerTable), ConfigType.AllyTowerTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(HeroAbilityTable), ConfigType.HeroAbilityTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(HeroTable), ConfigType.HeroTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(TransformTable), ConfigType.TransformTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(LevelConfigTable), ConfigType.LevelConfig));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(UnlockHeroTable), ConfigType.UnlockHero));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(BombTable), ConfigType.BombTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(TipsTable), ConfigType.TipsTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(DailyRewardTable), ConfigType.DailyReward));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(TempleEnterTable), ConfigType.TempleEntersTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(TempleItemTable), ConfigType.TempleItemTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(ConstText), ConfigType.ConstText));
		// Dynamic3DModel reads this table back through Configurations, so it must stay in the
		// list.
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(UnitVisualListTable), ConfigType.UnitVisualList));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(DefaultDataTable), ConfigType.DefaultDataTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(ModelScaleTable), ConfigType.ModelScaleTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(IAPTable), ConfigType.IAPTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(FinishTimeCostTable), ConfigType.FinishTimeCostTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(PotionTable), ConfigType.PotionTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(StoreItemListTable), ConfigType.StoreItemListTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(EnergyTable), ConfigType.EnergyTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(LuckyDrawTable), ConfigType.LuckyDrawTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(LuckyDrawCostTable), ConfigType.LuckyDrawCostTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(DrawKeyTable), ConfigType.DrawKeyTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(GatchaTable), ConfigType.GatchaTable));

		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(NewUnlockTable), ConfigType.NewUnlockTable));
		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(NotificationContentTable), ConfigType.NotificationContentTable));

		excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(CharacterAnimTable), ConfigType.CharacterAnimTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(HeroEquipmentTable), ConfigType.HeroEquipmentTable));

        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(LevelUpAllyTable), ConfigType.LevelUpAllyTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(LevelUpMonsterTable), ConfigType.LevelUpMonsterTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(LevelStrengthTable), ConfigType.LevelStrengthTable));

        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(AchievementTable), ConfigType.AchievementTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(RedeemTable), ConfigType.RedeemTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(PackageTable), ConfigType.PackageTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(PaymentTable), ConfigType.PaymentTable));

        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(GateTable), ConfigType.GateTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(GateDiffTable), ConfigType.GateDiffTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(DialogTable), ConfigType.DialogTable));
        excuteLoadTableList.Add(new KeyValuePair<Type, ConfigType>(typeof(ChestTable), ConfigType.ChestTable));
        // Step counters used by loadNextSingeAssert.
        _curIndex = 0;
        _index2 = 0;
        // Each stage starts the next: text tables, then single assets, then 3D models.
        StartCoroutine(DynamicLoading());
    }
    void parseWaveConfig(UnityEngine.Object assert, System.Object param)
    {
		waveJsonFile = (UnityEngine.Object)assert as TextAsset;
		// The asset is read as a JSON array of WaveInfo.
		List<WaveInfo> waveInfoList = JsonMapper.ToObject<List<WaveInfo>>(waveJsonFile.text);
		// Collects each unit type ID once across all waves, so a unit used in several waves is
		// queued a single time.
		HashSet<int> hs = new HashSet<int>();
		foreach (WaveInfo waveInfo in waveInfoList) {
			foreach (int id in waveInfo.allUnitTypeIDList) {
				if (!hs.Contains(id)) {
					hs.Add(id);
				}
			}
		}
		addIdentifyUnits(hs);
	}
	void addIdentifyUnits(HashSet<int> hs) {
        OutLog.Instance.Log("addIdentifyUnits[" + hs.Count + "]");
		foreach(int id in hs) {			
			// An ID of 12 becomes the path UnitVisuals/12, whose object parseOneUnitVisual stores
			// under the boxed ID; appended items are still loaded if DynamicLoadSingleAsset is
			// running, since its loop rereads Count.
			currentLoadList.Add(new LoadItem("UnitVisuals/" + id, id, parseOneUnitVisual));
		}
	}
    void Update()
    {
        if(isStartLoad) {
        }
    }

    IEnumerator DynamicLoading()
    {
        StartCoroutine(DynamicLoadText());
        yield return 0;
    }
    IEnumerator DynamicLoadText()
    {
        loadingContentName = "Loading Text...";
        int index = 0;
        foreach (KeyValuePair<Type, ConfigType> keyValue in excuteLoadTableList)
        {
            // Taken before the table loads, so with 46 tables it runs from 0 up to 45/46 × 0.2 ≈
            // 0.196; index 23 gives 0.1.
            loadingProgress = (float)index / (float)excuteLoadTableList.Count;
            loadingProgress = loadingProgress * 0.2f;

            Type t = keyValue.Key;
            object inst = Activator.CreateInstance(t);
            System.Reflection.MethodInfo m = t.GetMethod("LoadTable");
            m.Invoke(inst, null);
            // index counts foreach passes, so this entry is the same one as keyValue.
            allConfigs.Add(excuteLoadTableList[index].Value, inst);

            index++;
            // Unity treats a yielded number as a one-frame wait whatever its value, so each table
            // costs one frame.
            yield return 5;
        }
        yield return 0;
        StartCoroutine(DynamicLoadSingleAsset());
    }
    IEnumerator DynamicLoadSingleAsset()
    {
        loadingContentName = "Load Single Asset...";
        int index = 0;
        // Count is reread each pass so items appended by handlers are loaded too; if
        // canLoadNextSingleAsset is false the loop ends and the stage moves on.
        while (canLoadNextSingleAsset && index < currentLoadList.Count)
        {
            var item = currentLoadList[index];
            // Resources.Load returns null for a missing path, and the handler receives that null.
            UnityEngine.Object assert = Resources.Load(item.loadName);

            // 0.2 + index/Count × 0.2; with the five items queued in loadGlobal, index 2 gives
            // 0.28.
            loadingProgress = (float)index / (float)currentLoadList.Count;
            loadingProgress = loadingProgress * 0.2f;
            loadingProgress += 0.2f;

            parseResource(item, assert);
            yield return 5;
            index++;
        }
        // Like the other numeric yields, this waits a single frame.
        yield return currentLoadList.Count * 10;
        StartCoroutine(Dynamic3DModel());
    }

    void LoadUnitVisualsAssetBundleComplete(AssetBundle tempUnitVisualsAssetBundle)
    {
        unitVisualsAssetBundle = tempUnitVisualsAssetBundle;
        isLoadUnitVisualsAssetBundleComplete = true;
    }

    IEnumerator Dynamic3DModel()
    {
        loadingContentName = "Load 3D Model...";
        UnitVisualListTable uvListTable = (UnitVisualListTable)Configurations.Instance.GetTabelByTabelType(ConfigType.UnitVisualList);
        List<UnitVisualCell> uvModelsList = uvListTable.GetAllData();

        // Reset before the request so a true left from an earlier run can't skip the wait below.
        isLoadUnitVisualsAssetBundleComplete = false;
        // The callback stores the bundle and sets the flag; the loop below polls it once per
        // frame.
        LoadAssetBundle.Instance.LoadAssetBundleAsyncFromCache("UnitVisuals", LoadUnitVisualsAssetBundleComplete, null);

        while (!isLoadUnitVisualsAssetBundleComplete)
        {
            yield return null;
        }

        int index = 0;
        foreach (UnitVisualCell uvc in uvModelsList)
        {
            GameObject go = null;
            Transform trans = null;

            // Loaded by the name in the table row; the cast needs a GameObject, and its UnitVisual
            // typeID becomes the dictionary key.
            UnityEngine.Object o = unitVisualsAssetBundle.Load(uvc.unitVisualName);

            go = (GameObject)o;

            UnitVisual unitVisual = go.GetComponent<UnitVisual>();
            m_UnitVisualPrebDict.Add(unitVisual.typeID, go);
            yield return 10;

            // 0.4 + index/Count × 0.6, taken after the prefab is stored; with 10 prefabs, index 5
            // gives 0.7.
            loadingProgress = (float)index / (float)uvModelsList.Count;
            loadingProgress = loadingProgress * 0.6f;
            loadingProgress += 0.4f;

            yield return 0;
            index++;
        }
        yield return 0;
        LoadAllAssertComplete();
        // Unload(false) frees the bundle but keeps objects already loaded, so the stored prefabs
        // stay usable.
        unitVisualsAssetBundle.Unload(false);
    }
    

    /// <summary>
    /// Each call does one step: first one Resources item per call, then one table per call, then
    /// LoadAllAssertComplete once both lists are exhausted.
    /// </summary>
    void loadNextSingeAssert()
    {
        UnityEngine.Object assert;
        if (_curIndex < currentLoadList.Count) {
            assert = Resources.Load(currentLoadList[_curIndex].loadName);
            parseResource(currentLoadList[_curIndex], assert);
            _curIndex++;
        } else if (_index2 < excuteLoadTableList.Count) {
            KeyValuePair<Type, ConfigType> keyValue = excuteLoadTableList[_index2];
            Type t = keyValue.Key;
            object inst = Activator.CreateInstance(t);
            System.Reflection.MethodInfo m = t.GetMethod("LoadTable");
            m.Invoke(inst, null);
            allConfigs.Add(excuteLoadTableList[_index2].Value, inst);
            _index2++;
        } else {
            LoadAllAssertComplete();
        }
    }

    void LoadAllAssertComplete()
    {
        currentLoadList.Clear();
        excuteLoadTableList.Clear();
        isStartLoad = false;
        // m_PropsDict and buffDataDict are the dictionaries the handlers put in place.
        UnitManager.InitData(m_PropsDict, m_UnitVisualPrebDict, unitSoundTable);
        BuffResolver.InitBuffDatas(buffDataDict);

        HeroTable heroTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
        heroTable.UpdateHeroAbility(true);

        Notification.ResetReminderNotif();        //更新提示Notif
        // The saved key marks that the type 1 notification was set up: the first completion
        // cancels and re-adds it, then saves the key, and later completions skip this block.
        if (!PlayerPrefs.HasKey("hasSetPdNotif")) {
            Notification.CancelByType(1);
            Notification.AddNotificationByType(1, 0);
            PlayerPrefs.SetInt("hasSetPdNotif", 1);
        }
        
        onComplete();
    }
	void parseResource(LoadItem item, UnityEngine.Object assert){		
		// parseParams is the second LoadItem constructor argument: a ConfigType for tables, a unit
		// ID for unit visuals, otherwise null.
		item.parseHandle(assert, item.parseParams);
	}	
    /// <summary>
    /// Adds each UnitVisual of a UnitVisualList asset under its typeID, logging and skipping null
    /// entries and IDs already present.
    /// </summary>
    void parseUnitVisuals(UnityEngine.Object assertObj, System.Object param) {
        UnitVisualList uvl = (UnityEngine.Object)assertObj as UnitVisualList;
        foreach (UnitVisual uv in uvl.content) {
            if (uv == null) {
                OutLog.Instance.LogError("There's one null reference item in UnitVisualList.");
                continue;
            }
            if (m_UnitVisualPrebDict.ContainsKey(uv.typeID)) {
                OutLog.Instance.LogError("Duplicated Visule ID : " + uv.typeID + " visual object : " + uv.name);
                continue;
            }
            // Set for every accepted entry, so it ends as the last accepted visual's object.
            UnitManager.defaultPrefab = uv.gameObject;
            m_UnitVisualPrebDict.Add(uv.typeID, uv.gameObject);
        }
    }

	void parseOneUnitVisual(UnityEngine.Object assertObj, System.Object param) {
		// param is the boxed int given at queue time; Add throws on an ID already present, and a
		// non-GameObject asset is stored as null.
		m_UnitVisualPrebDict.Add((int)param, assertObj as GameObject);
	}
	void parseUnitProps(UnityEngine.Object assertObj, System.Object param)
	{
		TextAsset assert = (UnityEngine.Object)assertObj as TextAsset;
        // Returns at once; the decode finishes on later frames in its own coroutine.
        StartCoroutine(DynamicDecodeUnitProps(assert)); 
    }

    IEnumerator DynamicDecodeUnitProps(TextAsset unitsText)
    {
        JsonData jsonData = null;
        try {
            // A parse failure is logged and rethrown, which ends this coroutine.
            jsonData = JsonMapper.ToObject(unitsText.text);
        } catch (System.Exception e) {
            OutLog.Instance.LogError("Cannot parse Units.txt, plz check your syntax." + e.Message);
            throw;
        }
        yield return 10;
        if (!jsonData.IsArray)
        {
            OutLog.Instance.LogError("Json data in Units is not an array.");
        }
        else
        {
            UnitsData unitData = new UnitsData();
            // Replaces m_PropsDict with the UnitsData dictionary, so the Clear in loadGlobal only
            // matters until here.
            m_PropsDict = unitData.GetPropsDict();
            

            yield return 0;
        }

        yield return jsonData.Count * 5;
        canLoadNextSingleAsset = true;
    }


	void parseTable(UnityEngine.Object assertObj, System.Object param)
	{
        // param is the ConfigType given in loadGlobal; the raw asset is stored rather than a
        // parsed table.
        ConfigType configType = (ConfigType)param;
        allConfigs.Add(configType, assertObj);
        canLoadNextSingleAsset = true; 
    }
    void parseUnitSound(UnityEngine.Object assertObj, System.Object param)
    {
        // Used in the error message.
        string Tabelpath = Const.TextTableConfigPath + "unitSound";
        TextAsset assert = (TextAsset)assertObj;

        string fileStr = assert.text;
        using (System.IO.StringReader reader = new System.IO.StringReader(fileStr))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                AudioAdjustment singleSound = new AudioAdjustment();

                try
                {
                    int id;
                    // For "12\tA\tB\tC\tD" entry 12 becomes {A,B,C,D}; extra fields are ignored, a
                    // repeated ID overwrites, and a line with fewer than five fields or a
                    // non-integer ID, an empty line included, is logged and skipped.
                    string[] splitWord = line.Split(new string[] { "\t" }, StringSplitOptions.None);						

					id = int.Parse(splitWord[0]);

                    unitSoundTable[id] = new string[4] { splitWord[1], splitWord[2], splitWord[3], splitWord[4] };
                }
                catch (Exception)
                {
                    OutLog.Instance.LogError(Tabelpath + " is Error!");
                }
            }
        }
        canLoadNextSingleAsset = true;
    }
    void parseBuffData(UnityEngine.Object assertObj, System.Object param)
    {
        Dictionary<int, BuffData> buffDict = new Dictionary<int, BuffData>();
        BuffsData buffsData = new BuffsData();
        // buffDataDict is replaced by this dictionary, not merged with it.
        buffDict = buffsData.GetBuffsDict();
        canLoadNextSingleAsset = true;
        buffDataDict = buffDict;
    }

}
