/*
 * Subscriber given the unloaded Scene, plus the inherited cached hash.
 */
using UnityEngine.SceneManagement;

public interface IOnSceneUnloadedSubscriber : IEventSubscriber {
	void OnSceneUnloaded(Scene scene);
}
