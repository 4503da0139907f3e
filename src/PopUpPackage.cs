/*
 * Pairs a description string with a list of reward items.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpPackage
{
	public string description;
	/// <summary>
	/// Starts empty rather than null.
	/// </summary>
	public List<RewardItem> items = new List<RewardItem>();
}
