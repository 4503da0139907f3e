/*
 * Shows only the entry whose position matches index; any out-of-range index, such as -1, hides
 * every entry.
 */
using UnityEngine;

public class BaoziController : MonoBehaviour {

    public Transform[] BaoziList;

    public void Show(int index)
    {
        for (int i = 0; i < BaoziList.Length;i++ )
        {
            BaoziList[i].gameObject.SetActive(i == index);
        }
    }
}
