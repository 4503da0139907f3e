using UnityEngine;

/// <summary>
/// The chests of the level being played: each chest monster that dies leaves a chest where it
/// fell, and the victory screen shows as many treasures as chests were left. It belongs to the
/// level scene, so a new level starts with none.
/// </summary>
public class ChestController : MonoBehaviour
{
    public int chestNum;

    static ChestController instance;

    public static ChestController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("ChestController").AddComponent<ChestController>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Leaves a chest where the dead chest monster's model was drawn.
    /// </summary>
    public void CreateChest(Transform renderObj)
    {
        chestNum++;
        GameObject chest = new GameObject("Chest" + chestNum);
        chest.transform.parent = transform;
        if (renderObj != null)
        {
            chest.transform.position = renderObj.position;
        }
    }
}
