/*
 * Exposes inspector references to the silver and gold free_in labels, their 1 and 10 cost labels,
 * and two cost sprites; its Start and Update do nothing.
 */
using UnityEngine;

public class ShakeBoxController : MonoBehaviour
{
	[SerializeField] public UILabel silver_free_in;
	[SerializeField] public UILabel gold_free_in;
	[SerializeField] public UILabel silver_cost_1;
	[SerializeField] public UILabel silver_cost_10;
	[SerializeField] public UILabel gold_cost_1;
	[SerializeField] public UILabel gold_cost_10;
	
	[SerializeField] private UISprite gold_cost;
	[SerializeField] private UISprite silver_cost;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
}
