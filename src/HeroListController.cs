using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed slots: the child HeroView order must be 10100, 10200, 10300, 10500.
/// </summary>
public class HeroListController : MonoBehaviour {
    [NonSerialized]
    public HeroView[] heroViews;
    bool isLinked = false;
    private UIGrid gridContainer;
    void Start() {
        GetLinkView();
	}
    private void GetLinkView() {
        // Runs again from InitView because InitView can be called before Start.
        heroViews = GetComponentsInChildren<HeroView>();
        gridContainer = GetComponentInChildren<UIGrid>();
    }

    public void InitView(List<HeroBase> heros) {
        GetLinkView();
        for (int i = 0; i < heros.Count; i++) {
            if (heros[i].modelID == 10100) {
                heroViews[0].InitViewUseHero(heros[i]);
            } else if (heros[i].modelID == 10200) {
                heroViews[1].InitViewUseHero(heros[i]);
            } else if (heros[i].modelID == 10300) {
                heroViews[2].InitViewUseHero(heros[i]);
            } else if (heros[i].modelID == 10500) {
                heroViews[3].InitViewUseHero(heros[i]);
            }
        }
        // With fewer heroes than slots, the trailing slots are marked not owned. This fits only
        // when owned heroes fill the leading slots.
        for (int i = heros.Count; i < heroViews.Length; i++) {
            heroViews[i].NotHaveHero();
        }
        if (gridContainer != null) {
            gridContainer.repositionNow = true;
        }
    }
    public void RefreshMarkSpriteBySelectID(int selectID) {
        foreach (HeroView heroView in heroViews) {
            heroView.RefreshSelectSprite(selectID);
        }
    }
	
    void Update() {
		
	}
}
