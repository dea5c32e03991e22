/*
 * Shows one of three star displays each time this object is enabled, chosen by the star count that
 * the StarsManager computes.
 */
using UnityEngine;

public class StarsShower : MonoBehaviour
{
    [SerializeField]
    private GameObject StarOne;
    [SerializeField]
    private GameObject StarsTwo;
    [SerializeField]
    private GameObject StarsThree;
    [SerializeField]
    private StarsManager starmanager;

    private void OnEnable()
    {
        // All three displays are hidden first, so a re-enable never leaves an earlier one showing.
        // CalculateStars has to run before the count is read.
        StarsThree.SetActive(false);
        StarsTwo.SetActive(false);
        StarOne.SetActive(false);
        starmanager.CalculateStars();

        switch (starmanager.TotalStarCountEarned)
        {
            case 1:
                StarOne.SetActive(true);
                break;
            case 2:
                StarsTwo.SetActive(true);
                break;
            case 3:
                StarsThree.SetActive(true);
                break;
            // A count of 0, or of more than 3, falls back to the one-star display.
            default:
                StarOne.SetActive(true);
                break;
        }
    }
}
