/*
 * Shows the player's currency and item counts in a row of resource nodes, and animates the coin
 * and gem labels when they change. Start seeds the shared static prior values from TempleData,
 * subscribes RefreshResourceLabel to its resourceChanged event, and picks which nodes to show from
 * templeEnterID. Each event only stores the new totals and raises isRefresh. The next Update then
 * animates each label from prior to current and makes current the new prior.
 */
using UnityEngine;
public class ResourcesView : MonoBehaviour
{
    public UIGrid uiGrid;

    public GameObject coinNode;
    public GameObject gemsNode;

    public UILabel coinLabel;
    public UILabel gemsLabel;

    /// <summary>
    /// Static, so every ResourcesView instance shares one baseline. Start overwrites it, and Update
    /// moves it forward after each animation.
    /// </summary>
    public static int priorCoin;
    public static int priorGems;
    int currentCoin;
    int currentGems;
    /// <summary>
    /// Set by RefreshResourceLabel and cleared by Update once a change is animated. It stays true
    /// while the totals still equal the prior values.
    /// </summary>
    bool isRefresh = false;

    public GameObject keyNode;
    public UILabel keyLabel;

    public GameObject scrollNode;
    public UILabel scrollLabel;

    public GameObject energyNode;

    public GameObject soulNode;
    public UILabel soulLabel;

    public GameObject fragmentNode;
    public UILabel fragmentLabel;

    void Start()
    {
        priorCoin = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.coinName];
        priorGems = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName];

        // The labels are written directly so the first display does not animate.
        // RefreshResourceLabel then sets current equal to prior, so Update has nothing to animate
        // until a later change.
        coinLabel.text = string.Empty + priorCoin;
        gemsLabel.text = string.Empty + priorGems;

        RefreshResourceLabel();

        TempleData.Instance.resourceChanged += RefreshResourceLabel;

        // An ID outside -1 to 4 matches no case, so ShowResourceByType is not called and every
        // node keeps its state from the scene.
        switch (TempleData.Instance.templeEnterID)
        {

            case -1:
                ShowResourceByType(ShowResourceType.WorldMap);
                break;
            case 0:
                ShowResourceByType(ShowResourceType.Fortune);
                break;
            case 1:
                ShowResourceByType(ShowResourceType.Temple);
                break;
            case 2:
                ShowResourceByType(ShowResourceType.Gallery);
                break;
            case 3:
                ShowResourceByType(ShowResourceType.Hero);
                break;
            case 4:
                ShowResourceByType(ShowResourceType.Ally);
                break;
        }
    }

    void Update()
    {
        // Example: prior coins are 100 and an event sets current to 150. This frame animates 100
        // to 150 and sets prior to 150, so a later change to 180 animates from 150.
        if (isRefresh && (priorCoin != currentCoin || priorGems != currentGems))
        {

            coinLabel.GetComponent<NumberAnimator>().StartAnim(priorCoin, currentCoin, 1);
            gemsLabel.GetComponent<NumberAnimator>().StartAnim(priorGems, currentGems, 1);
            isRefresh = false;

            priorCoin = currentCoin;
            priorGems = currentGems;
        }
    }

    void RefreshResourceLabel()
    {
        isRefresh = true;

        // Only the null branch writes the labels; otherwise the new totals are left for Update to
        // animate.
        if (TempleData.Instance.GetPlayerReceourcesDict() == null)
        {

            coinLabel.text = string.Empty + 0;
            gemsLabel.text = string.Empty + 0;
        }
        else
        {
            currentCoin = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.coinName];
            currentGems = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName];
        }

    }

    public void ShowResourceByType(ShowResourceType showResourceType)
    {
        // Every node is hidden first, so only the nodes turned on by the chosen case, plus gems,
        // stay visible.
        CloseAllNode();
        PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
        switch (showResourceType)
        {
            case ShowResourceType.WorldMap:
                // Each count label is filled from the potion table by a fixed item ID just before
                // its node is shown.
                keyLabel.text = potionTable.GetPotionOwn(9001).ToString();
                keyNode.SetActive(true);
                energyNode.SetActive(true);
                break;
            case ShowResourceType.Hero:
                scrollLabel.text = potionTable.GetPotionOwn(9002).ToString();
                scrollNode.SetActive(true);
                coinNode.SetActive(true);
                break;
            case ShowResourceType.HeroForge:
                fragmentLabel.text = potionTable.GetPotionOwn(3001).ToString();
                fragmentNode.SetActive(true);
                coinNode.SetActive(true);
                break;
            case ShowResourceType.Ally:
                soulLabel.text = potionTable.GetPotionOwn(3002).ToString();
                soulNode.SetActive(true);
                coinNode.SetActive(true);
                break;
            case ShowResourceType.Temple:
                energyNode.SetActive(true);
                coinNode.SetActive(true);
                break;
            case ShowResourceType.Fortune:
                energyNode.SetActive(true);
                coinNode.SetActive(true);
                break;
            case ShowResourceType.Gallery:
                energyNode.SetActive(true);
                coinNode.SetActive(true);
                break;


        }
        gemsNode.SetActive(true);
        // Lets the grid rearrange its children after the set of active nodes changed.
        uiGrid.Reposition();
    }

    void CloseAllNode()
    {
        coinNode.SetActive(false);
        gemsNode.SetActive(false);
        keyNode.SetActive(false);
        scrollNode.SetActive(false);
        energyNode.SetActive(false);
        soulNode.SetActive(false);
        fragmentNode.SetActive(false);

    }

    /// <summary>
    /// Removes the handler Start added, so the TempleData singleton's event stops invoking
    /// RefreshResourceLabel on this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        //destory event
        TempleData.Instance.resourceChanged -= RefreshResourceLabel;
    }

    void ClickAddResourceButton(GameObject button)
    {


        UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
        if (button.name.Equals("Button_AddGem"))
        {
            StoreManager.Instance.ShowDialog(uiCamera, null, StoreDialogMgr.StoreTabEnum.Gem);

            // The analytics call is wrapped so a failure there is only logged and does not
            // propagate out of the click handler.
            try
            {

                var dict = new System.Collections.Generic.Dictionary<string, string>();
                dict.Add("st1", "IAP");
                dict.Add("st2", "IAP_ADD_CURRENCY_CLICKED");

                KontagentBinding.customEvent(GetType().Name, dict);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }

        }
        else if (button.name.Equals("Button_AddCoin"))
        {
            StoreManager.Instance.ShowDialog(uiCamera, null, StoreDialogMgr.StoreTabEnum.Coin);
        }
    }
}
