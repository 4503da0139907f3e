/*
 * Toggles a level button's star and dragon badges from numeric states; only element 0 of each
 * dragon array is used.
 */
using UnityEngine;

public class WorldMap_LeveStars : MonoBehaviour
{
	[SerializeField]
	GameObject[] obj_Stars;
    
    [SerializeField]
    GameObject[] obj_silverdragon;

    [SerializeField]
    GameObject[] obj_golddragon;
    
    [SerializeField]
    GameObject[] obj_gsall;


	/// <summary>
	/// Values 1–3 light that many of the three stars and turn off the rest. Any other value,
	/// including 0, leaves the stars as they were.
	/// </summary>
	public void SetStarNum(int num)
	{
		int star = num;

		switch (star)
		{
			case 1:
				obj_Stars[0].SetActive(true);
				obj_Stars[1].SetActive(false);
				obj_Stars[2].SetActive(false);
				break;
			case 2:
				obj_Stars[0].SetActive(true);
				obj_Stars[1].SetActive(true);
				obj_Stars[2].SetActive(false);
				break;
			case 3:
				obj_Stars[0].SetActive(true);
				obj_Stars[1].SetActive(true);
				obj_Stars[2].SetActive(true);
				break;
			default:
				break;
		}

	}


     /// <summary>
     /// Only 2 shows the silver dragon; 1 and every other value hide it.
     /// </summary>
     public void setsilverdragon (int num1)
    {
        int silverdragon = num1;

        switch (silverdragon)
        {
            case 1:
                obj_silverdragon[0].SetActive(false);
                break;
            case 2:
                obj_silverdragon[0].SetActive(true);
                break;
            default:
                obj_silverdragon[0].SetActive(false);
                break;
        }
    }


    /// <summary>
    /// Same rule as the silver dragon: only 2 shows it.
    /// </summary>
    public void setgolddragon(int num2)
    {
        int golddragon = num2;

        switch (golddragon)
        {
            case 1:
                obj_golddragon[0].SetActive(false);
                break;
            case 2:
                obj_golddragon[0].SetActive(true);
                break;
            default:
                obj_golddragon[0].SetActive(false);
                break;
        }
    }


    /// <summary>
    /// State 2 shows the combined badge and hides both single dragons, so it must run after
    /// setsilverdragon and setgolddragon to take effect. Any other value hides only the combined
    /// badge.
    /// </summary>
    public void setgoldsilverdragon (int num3)
    {
        int gsall = num3;

        switch (gsall)
        {
            case 1:
                obj_gsall[0].SetActive(false);
                break;
            case 2:
                obj_gsall[0].SetActive(true);
                obj_silverdragon[0].SetActive(false);
                obj_golddragon[0].SetActive(false);
                break;          
            default:
                obj_gsall[0].SetActive(false);
                break;
        }
    }
}
