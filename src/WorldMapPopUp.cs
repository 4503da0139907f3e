using UnityEngine;

/// <summary>
/// A level card of the world map: either one mode of a level (built by the level's mode panel
/// with InitLevelModel) or the level picked from the map (voidSelectLevel with the level button's
/// name, the level's scene). A click on the card enters that level.
/// </summary>
public class WorldMapPopUp : MonoBehaviour
{
	public UILabel levelNameLabel;
	public UILabel modeLabel;

	private LevelConfig levelConfig;
	private LevelModelType levelModelType = LevelModelType.NormalMode0;
	private string selectLevelName;

	public void InitLevelModel(LevelConfig levelConfig, LevelModelType levelModelType)
	{
		this.levelConfig = levelConfig;
		this.levelModelType = levelModelType;
		selectLevelName = levelConfig.sceneName;

		levelNameLabel.text = TextLocalization.GetText(levelConfig.name);
		modeLabel.text = levelModelType.ToString();
	}

	public void voidSelectLevel(string levelName)
	{
		levelConfig = null;
		levelModelType = LevelModelType.NormalMode0;
		selectLevelName = levelName;

		levelNameLabel.text = levelName;
		modeLabel.text = levelModelType.ToString();
		gameObject.SetActive(true);
	}

	void OnClick()
	{
		if (string.IsNullOrEmpty(selectLevelName))
		{
			return;
		}
		if (levelConfig != null)
		{
			InitLevelInfo.levelID = levelConfig.levelID;
		}
		InitLevelInfo.levelModel = levelModelType;
		Application.LoadLevel(selectLevelName);
	}
}
