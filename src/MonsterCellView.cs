using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One grid row; num indexes monsterViews and must be within its range.
/// </summary>
public class MonsterCellView : MonoBehaviour 
{
    public List<MonsterView> monsterViews = null;
	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void InitMonsterView(int num, float progress, Monster monster)
    {
        monsterViews[num].SetMonster(monster);
        monsterViews[num].SetProgress(progress);
    }

    public void HideView(int num)
    {
        monsterViews[num].Hide();
    }
}
