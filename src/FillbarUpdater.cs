/*
 * Whenever this object is enabled, calls GetCardStats on the Fillbar component of each listed
 * object.
 */
using UnityEngine;

public class FillbarUpdater : MonoBehaviour
{
	[SerializeField]
	private GameObject[] Fillbars;

	private void OnEnable()
	{
		for (int i = 0; i < Fillbars.Length; i++)
		{
			Fillbars[i].GetComponent<Fillbar>().GetCardStats();
		}
	}
}
