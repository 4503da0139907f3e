using UnityEngine;

/// <summary>
/// The lotuses drawn on TangSeng's model, one for each lotus he still holds.
/// </summary>
public class LutosController : MonoBehaviour {

    public Transform[] LutosList;

    /// <summary>
    /// Shows the first count lotuses and hides the rest; 0 or less hides them all.
    /// </summary>
    public void Show(int count)
    {
        for (int i = 0; i < LutosList.Length; i++)
        {
            LutosList[i].gameObject.SetActive(i < count);
        }
    }
}
