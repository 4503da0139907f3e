using UnityEngine;

/// <summary>
/// The lotuses on Tang Seng's model: Show(n) shows the first n lotuses (his lotus count, his MP),
/// Show(false) hides them all (the model as a picture on the hero screens).
/// </summary>
public class LutosController : MonoBehaviour
{
	public GameObject[] lotuses;

	public void Show(int lotusNum)
	{
		for (int i = 0; i < lotuses.Length; i++)
		{
			bool show = i < lotusNum;
			if (lotuses[i].activeSelf != show)
			{
				lotuses[i].SetActive(show);
			}
		}
	}

	public void Show(bool show)
	{
		Show(show ? lotuses.Length : 0);
	}
}
