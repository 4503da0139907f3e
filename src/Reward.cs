/*
 * Plain data carriers: a monster ID with a count, and a win flag, star count, score and kill-count
 * map.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootMonsterSprite
{
    public int monsterID;
    public int num;
}

public class Reward
{
    public bool isWin;
    public int starNum;
    public int score;
    public Dictionary<int, int> unitsKillCount;
}
