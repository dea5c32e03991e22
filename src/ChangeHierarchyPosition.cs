/*
 * Each frame, moves this root object to the end of the scene's root objects if it is not already
 * last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeHierarchyPosition : MonoBehaviour
{
	private void Update()
	{
		if (base.transform.GetSiblingIndex() + 1 < SceneManager.GetActiveScene().GetRootGameObjects().Length)
		{
			base.transform.SetAsLastSibling();
		}
	}
}
