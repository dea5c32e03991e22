/*
 * Copies four inspector-set strings into four Text fields once, at Start. Changing the strings
 * afterwards does not update the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class leaderboardAccess : MonoBehaviour
{
    public Text username;
    public Text score;
    public Text death;
    public Text credits;
    public string usernameString;
    public string scoreString;
    public string deathString;
    public string creditString; 
    private void Start()
    {
        username.text = usernameString;
        score.text = scoreString;
        death.text = deathString;
        credits.text = creditString;
    }
}
