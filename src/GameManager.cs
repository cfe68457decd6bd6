/*
 * Tracks whose turn it is among m_Players and switches the turn buttons through the UIManager on
 * the same object. An end-turn request is acted on once, at the next Update.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by UIManager's End turn button, consumed in Update.
    /// </summary>
    public static bool m_EndTurnPressed;
    public GameObject[] m_Players;
    public int m_CurrentPlayer;

    void Update()
    {
        if (m_EndTurnPressed)
        {
            m_EndTurnPressed = false;
            // Wraps round: with four players, index 3 goes back to 0.
            m_CurrentPlayer = (m_CurrentPlayer + 1) % m_Players.Length;
            Debug.Log("Turn of " + m_Players[m_CurrentPlayer]);
            GetComponent<UIManager>().DisplayButtons(true, true, false);
        }
    }

    public void OnCurrentPlayerEmbarked()
    {
        Debug.Log(m_Players[m_CurrentPlayer] + " embarked");
        GetComponent<UIManager>().DisplayButtons(false, true, false);
    }
}
