/*
 * Fills a level-select popup with one mode view per available mode: normal always, hero and ally
 * only when the level config flags them. Each view is cloned from the same prefab under
 * gridTransform and initialized with the config and its mode.
 */
using System;
using Template;
using UnityEngine;

public class SelectLevelPanelController : MonoBehaviour
{


    public Transform gridTransform;

    private LevelConfig levelConfig;

    private UIGrid grid;

    public UIScrollView csScrollView;

    public void InitSelectLevelPanelView(LevelConfig levelConfig)
    {
        this.levelConfig = levelConfig;
        InitModelView(LevelModelType.NormalMode0);
        if (levelConfig.isHasHeroModel)
        {
            InitModelView(LevelModelType.HeroMode);
        }

        if (levelConfig.isHasAllyModel)
        {
            InitModelView(LevelModelType.AllyMode);
        }

        grid = gridTransform.gameObject.GetComponent<UIGrid>();
        grid.repositionNow = true;
        // Scrolling is enabled only with more than one child; a level with just the normal mode
        // gets one view and no scrolling.
        csScrollView.enabled = gridTransform.childCount > 1;
    }



    private void InitModelView(LevelModelType levelModelType)
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(Const.WorldMapPath + Const.levelModelViewName)) as GameObject;
        Transform itemTransform = go.transform;
        // Assigning parent keeps the world transform, so the local scale is set back to 1
        // afterwards.
        itemTransform.parent = gridTransform;
        itemTransform.localScale = new Vector3(1, 1, 1);
        WorldMapPopUp worldMapPopUp = go.GetComponent<WorldMapPopUp>();
        worldMapPopUp.InitLevelModel(levelConfig, levelModelType);
    }


    private void CloseButtonClick()
    {
        PopupLayer.Instance.ClosePopupModelView();
    }
}
