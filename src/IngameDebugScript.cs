/*
 * Draws two debug buttons in a 300 by 300 area at the top left that force a win or a loss through
 * the game controller.
 */
using UnityEngine;

public class IngameDebugScript : MonoBehaviour
{
    public GameController m_gameController;
    
  
    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 300, 300));

        if (GUILayout.Button("Win Level"))
        {
           // The kill count is pushed past the level's total enemy count before the controller's
           // win check runs.
           m_gameController.killCount = m_gameController.waves.GetTotalNumberOfEnemies() + 1;
           m_gameController.CheckIfWon();
        }

        if (GUILayout.Button("Lose Level"))
        {
            m_gameController.destroyLife(10);
        }

        GUILayout.EndArea();
    }
}
