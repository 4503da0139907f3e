/*
 * Fills the child HeroView slots from a hero list, choosing the slot by modelID (10100 to 0, 10200
 * to 1, 10300 to 2, 10500 to 3). Slots that get no hero are marked not owned, and the grid is then
 * asked to reposition. Slot order follows GetComponentsInChildren, so the hierarchy needs at least
 * four HeroViews in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroListController : MonoBehaviour {
    [NonSerialized]
    public HeroView[] heroViews;
    bool isLinked = false;
    private UIGrid gridContainer;
    void Start() {
        GetLinkView();
	}
    private void GetLinkView() {
        heroViews = GetComponentsInChildren<HeroView>();
        gridContainer = GetComponentInChildren<UIGrid>();
    }

    public void InitView(List<HeroBase> heros) {
        // Re-fetches the views so the arrays are filled even when InitView runs before Start.
        GetLinkView();
        bool[] owned = new bool[heroViews.Length];
        // If two heroes share a modelID, the later one overwrites the slot.
        for (int i = 0; i < heros.Count; i++) {
            if (heros[i].modelID == 10100) {
                heroViews[0].InitViewUseHero(heros[i]);
                owned[0] = true;
            } else if (heros[i].modelID == 10200) {
                heroViews[1].InitViewUseHero(heros[i]);
                owned[1] = true;
            } else if (heros[i].modelID == 10300) {
                heroViews[2].InitViewUseHero(heros[i]);
                owned[2] = true;
            } else if (heros[i].modelID == 10500) {
                heroViews[3].InitViewUseHero(heros[i]);
                owned[3] = true;
            }
        }
        // Slots that received no hero above are marked not owned.
        for (int i = 0; i < heroViews.Length; i++) {
            if (!owned[i]) {
                heroViews[i].NotHaveHero();
            }
        }
        if (gridContainer != null) {
            gridContainer.repositionNow = true;
        }
    }
    public void RefreshMarkSpriteBySelectID(int selectID) {
        // Passes the same ID to every slot so each can update its own selection mark.
        foreach (HeroView heroView in heroViews) {
            heroView.RefreshSelectSprite(selectID);
        }
    }
	
    void Update() {
		
	}
}
