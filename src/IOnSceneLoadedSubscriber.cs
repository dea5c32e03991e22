/*
 * Subscriber given the loaded Scene and its LoadSceneMode, plus hash.
 */
using UnityEngine.SceneManagement;

public interface IOnSceneLoadedSubscriber : IEventSubscriber {
	void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode);
}
