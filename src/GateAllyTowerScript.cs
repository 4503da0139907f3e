using UnityEngine;

/// <summary>
/// One result card: the ally card view and its health slider.
/// </summary>
public class GateAllyTowerScript : MonoBehaviour
{

    public AllySelect_AllyCard allyCard;
    public UISlider bloodSlider;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
