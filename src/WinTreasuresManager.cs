using UnityEngine;
using System.Collections;

/// <summary>
/// The chests won in a level, on the win screen: the first num chests drop in one after another,
/// then each opens (showing its coins) and moves to its place. taskDone turns true when all have
/// finished, which the win screen waits for.
/// </summary>
public class WinTreasuresManager : MonoBehaviour
{
	[SerializeField]
	private WinTreasure[] treasures;

	[HideInInspector]
	public bool taskDone = true;

	private int finishedCount;

	public void ShowTreasures(int num)
	{
		taskDone = false;
		StartCoroutine(DoShowTreasures(Mathf.Min(num, treasures.Length)));
	}

	IEnumerator DoShowTreasures(int num)
	{
		for (int i = 0; i < num; i++)
		{
			finishedCount = 0;
			treasures[i].ShowTreasure(OnTreasureFinished);
			while (finishedCount == 0)
			{
				yield return null;
			}
		}

		for (int i = 0; i < num; i++)
		{
			finishedCount = 0;
			treasures[i].OpenTreasure(OnTreasureFinished);
			while (finishedCount == 0)
			{
				yield return null;
			}

			finishedCount = 0;
			treasures[i].MoveTreasure(OnTreasureFinished);
			while (finishedCount == 0)
			{
				yield return null;
			}
		}

		taskDone = true;
	}

	void OnTreasureFinished(int treasureIndex)
	{
		finishedCount++;
	}
}
