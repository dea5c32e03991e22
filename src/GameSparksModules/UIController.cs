using UnityEngine;

namespace GameSparksModules
{
    /// <summary>
    /// The account screens' canvas: one active panel at a time, and a loading screen made of the background blur and the
    /// loading circle that covers a panel while a request is out.
    /// </summary>
    public class UIController : AMonoBehaviourSingleton<UIController>
    {
        [Header("Loading Screen")]
        public GameObject BackgroundBlur;
        public GameObject LoadingCircle;

        [Header("Panels (in UI_Element order)")]
        [SerializeField] private GameObject[] panels = new GameObject[0];

        public static void SetLoadingScreenActive(bool active)
        {
            Instance.BackgroundBlur.SetActive(active);
            Instance.LoadingCircle.SetActive(active);
        }

        public static void SetActivePanel(UI_Element element)
        {
            GameObject[] panels = Instance.panels;
            for (int i = 0; i < panels.Length; i++)
            {
                if (panels[i] != null)
                {
                    panels[i].SetActive(i == (int)element);
                }
            }
        }
    }
}
