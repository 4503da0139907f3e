using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map scene: its level buttons (by level id), its gates and the locks of its sections, set up from
/// the level table and the player's progress, and the level the player picks there. The picked
/// level (selectLevelConfig) and the ally towers (LoadTowerConfig) go on into the level scene.
/// </summary>
public class WorldMapController : MonoBehaviour
{
    /// <summary>
    /// The level being entered or played.
    /// </summary>
    public static LevelConfig selectLevelConfig;

    public Dictionary<int, LevelButtonView> levelsDic = new Dictionary<int, LevelButtonView>();

    /// <summary>
    /// The lock of each locked section, in the order of LevelConfigTable.startLevelsInEachSection.
    /// </summary>
    public SectionLockView[] sectionLockViews;

    void Start()
    {
        AchievementManager.Instance.ResetData(AchievementResetTime.WorldMapStart);
        InitSection();
        InitLevelButtons();
        InitGateButtons();
    }

    /// <summary>
    /// The ally towers the player set for the next level, read again from the slots saved.
    /// </summary>
    public static void LoadTowerConfig()
    {
        AllyTowerConfiger.InitTowers();
    }

    /// <summary>
    /// Gives each level button under the map its level, locked or open as the player's progress
    /// has it, and makes a click on it open the level's entry panel. A button of a level the table
    /// doesn't have is left as it is.
    /// </summary>
    public void InitLevelButtons()
    {
        LevelConfigTable levelConfigTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
        int maxUnlockMapLevel = levelConfigTable.maxUnlockMapLevel;
        levelsDic.Clear();
        foreach (LevelButtonView levelButton in GetComponentsInChildren<LevelButtonView>(true))
        {
            LevelConfig levelConfig = levelConfigTable.GetLevelConfigByLevelID(levelButton.levelID);
            if (levelConfig == null)
            {
                continue;
            }
            levelsDic[levelButton.levelID] = levelButton;
            levelButton.InitLevelButtons(levelConfig, maxUnlockMapLevel);
            UIEventListener.Get(levelButton.gameObject).onClick = LevelButtonOnClick;
        }
    }

    /// <summary>
    /// Makes a click on each gate under the map open the gate's entry panel.
    /// </summary>
    public void InitGateButtons()
    {
        foreach (WorldGateScript gate in GetComponentsInChildren<WorldGateScript>(true))
        {
            UIEventListener.Get(gate.gameObject).onClick = GateButtonOnClick;
        }
    }

    /// <summary>
    /// The sections already opened show no lock; the next one can be opened with keys once the
    /// player has reached its first level (after the first map's tutorial win, with the tutorial's
    /// single key), and shows its key count locked before that; the ones after it are in fog.
    /// </summary>
    public void InitSection()
    {
        int hasUnlockedSection = LevelConfigTable.hasUnlockedSection;
        LevelConfigTable levelConfigTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
        for (int section = 0; section < sectionLockViews.Length; section++)
        {
            SectionLockView lockView = sectionLockViews[section];
            if (lockView == null)
            {
                continue;
            }
            if (section < hasUnlockedSection)
            {
                lockView.gameObject.SetActive(false);
                continue;
            }
            lockView.gameObject.SetActive(true);
            if (section > hasUnlockedSection)
            {
                lockView.ShowFrogState();
            }
            else if (section == 0 && PlayerPrefs.GetInt("Tutorial_Play_1stMap_Win") == 1)
            {
                lockView.ShowCanUnlockState_Tutorial();
            }
            else if (section < LevelConfigTable.startLevelsInEachSection.Length
                && levelConfigTable.maxUnlockMapLevel >= LevelConfigTable.startLevelsInEachSection[section])
            {
                lockView.ShowCanUnlockState();
            }
            else
            {
                lockView.ShowLockedState();
            }
        }
    }

    /// <summary>
    /// Picks the button's level and opens its entry panel, where the mode and heroes are chosen.
    /// </summary>
    void LevelButtonOnClick(GameObject button)
    {
        LevelButtonView levelButton = button.GetComponent<LevelButtonView>();
        selectLevelConfig = levelButton.GetLevelConfig();

        LevelConfigTable levelConfigTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
        GameObject panel = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.LevelEntryPanelName)) as GameObject;
        PopupLayer.Instance.PopupModelView(NGUITools.FindInParents<UICamera>(gameObject), panel.transform, true);
        panel.GetComponent<LevelEntryPanelController>().InitLevelEntryPanel(levelConfigTable, selectLevelConfig);
    }

    /// <summary>
    /// Opens the gate's entry panel, where its allies are chosen, its progress reset or its endless mode started.
    /// </summary>
    void GateButtonOnClick(GameObject button)
    {
        GameObject panel = Instantiate(Resources.Load(Const.WorldMapPath + "GateEntryPanel")) as GameObject;
        PopupLayer.Instance.PopupModelView(NGUITools.FindInParents<UICamera>(gameObject), panel.transform, true);
        panel.GetComponent<GateEntryController>().InitGateEntryPanel(button.GetComponent<WorldGateScript>().gateID);
    }
}
