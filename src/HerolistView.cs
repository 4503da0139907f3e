/*
 * Fills a fixed set of child hero slots from a list of heroes and hides the slots that are left
 * over. Child lookups are cached once on first use. InitView can run before Start because it
 * performs that lookup itself. Selection marks are refreshed on every slot by ID.
 */
using UnityEngine;
using System.Collections.Generic;
public class HerolistView : MonoBehaviour
{
    private HeroView[] heroViews;
    private UIGrid gridContainer;
  
    void Start()
    {
        GetLinkView();
    }

    void Update()
    {
    
    }
    
    private bool isLinked =false;
    /// <summary>
    /// isLinked makes the child lookup run once, whether InitView or Start calls it first.
    /// </summary>
    private void GetLinkView()
    {
        if (isLinked)
        {
            return;
        }
        heroViews = (HeroView[])GetComponentsInChildren<HeroView>();
        gridContainer = (UIGrid)GetComponentInChildren<UIGrid>();
        isLinked = true;
    
    }
    
    /// <summary>
    /// Expects heros.Count to be no larger than heroViews.Length, because each index is used
    /// directly as a slot index.
    /// </summary>
    public void InitView(List<HeroBase> heros)
    {
        GetLinkView();
        for (int i = 0; i < heros.Count; i++)
        {
            heroViews[i].InitViewUseHero(heros[i]);
            
            // After filling slot i in list order, the four named heroes are also written into
            // fixed slots 0 to 3.
            if (heros[i].heroName == "Monkey King")
            {
                heroViews[0].InitViewUseHero(heros[i]);
            }
            else if (heros[i].heroName == "Pigsy")
            {
                heroViews[1].InitViewUseHero(heros[i]);
            }
            else if (heros[i].heroName == "Sandy")
            {
                heroViews[2].InitViewUseHero(heros[i]);
            }
            else if (heros[i].heroName == "Tripitaka")
            {
                heroViews[3].InitViewUseHero(heros[i]);
            }
        }

        // Slots from heros.Count onward get no hero. For example, with 3 heroes and 5 slots, slots
        // 3 and 4 are hidden.
        for (int i = heros.Count; i < heroViews.Length; i++)
        {
            heroViews[i].NotHaveHero();
        }
        if (gridContainer != null)
        {
            // Asks the grid to lay its children out again after the slot contents change.
            gridContainer.repositionNow = true;
        }
    }
    
    public void  RefreshMarkSpriteBySelectID(int selectID)
    {
        foreach (HeroView hv in heroViews)
        {
            hv.RefreshSelectSprite(selectID);
        }
    }
}
