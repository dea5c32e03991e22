/*
 * Button handlers for a comic: each shows the next page, finished page or menu, then destroys this
 * GameObject; EndComic also removes the blocker and starts the tutorial delayed.
 */
using System.Threading;
using UnityEngine;

public class ComicButton : MonoBehaviour {

	public GameObject ContinueButton;
	public GameObject Page2;
	public GameObject FluxMenu;
	public GameObject FinishedPage;

	GameObject comic;
	GameObject ComicBlocker;
	

	Timer ticker;
	void Start()
	{
		
		// The blocker is looked up only when FinishedPage is unset, so only then does EndComic
		// have a blocker to destroy.
		if(FinishedPage == null)
		{
			ComicBlocker = GameObject.FindGameObjectWithTag("ComicBlocker");
			
		}
	}


	public void TextActivated()
	{
		ContinueButton.SetActive(true);
	}

	public void EndComic()
	{
		if(ComicBlocker != null)
		{
			Destroy(ComicBlocker);
		}
		
		Singleton<TutorialBase>.instance.StartDelayed();
		Destroy(gameObject);
	}

	public void SwitchToMenu()
	{
		FluxMenu.GetComponent<FluxMenuStateManager>().enabled = true;
		Destroy(gameObject);
	}

	public void NextPage()
	{
		Page2.SetActive(true);
		Destroy(gameObject);
	}

	public void QuickRead()
	{
		FinishedPage.SetActive(true);
		Destroy(gameObject);
	}

}
