/*
 * Serializable holder with one HeroInfo entry per HeroName enum value, each pairing hero data with
 * a UI Toggle.
 */
using UnityEngine.UI;

[System.Serializable]
public class HeroToggleGUI
{
    public HeroInfo[] heroToggle = new HeroInfo[System.Enum.GetNames(typeof(HeroName)).Length];

    [System.Serializable]
    public struct HeroInfo
    {
        private int index;
        private string name;
        private HeroName hero;
        public Toggle toggle;
    }
}
