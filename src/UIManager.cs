/*
 * Runs the in-game HUD. On Awake it collects the player panels under the canvas and shows the
 * embark and end-turn buttons with respawn hidden. Each frame, Escape loads the main menu scene
 * and P shows a two-second "Paused" pop-up. The button handlers forward to a GameManager on the
 * same GameObject when one exists, and other code updates the panels by player index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    //Objects-------------------------
    public Canvas m_Canvas;

    public Button m_EmbarkButton;
    public Button m_EndTurnButton;
    public Button m_RespaunButton;

    /// <summary>
    /// Static, so all instances share it and the last Awake to run sets it.
    /// </summary>
    public static PlayerUIPanel[] m_PlayerUIPanels;
    public GameObject m_PopUpObject;
    //End of objects------------------
    

    //Awake---------------------------
    void Awake()
    {
        m_PlayerUIPanels = m_Canvas.GetComponentsInChildren<PlayerUIPanel>();
        DisplayButtons(true, true, false);
    }
    //End of awake--------------------

    
    //Update--------------------------
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            DisplayPopUp(2f, "Paused");
        }
    }
    //End of update-------------------

    void AssignRandomValuesToAll()
    {
        foreach(PlayerUIPanel player in m_PlayerUIPanels)
        {
            // The integer overload excludes the maximum: resources range from 0 to 2 and HP from 0
            // to 99.
            player.SetResources(Random.Range(0, 3));
            player.SetHP(Random.Range(0, 100));
        }
    }


    //Buttons------------------------------
    public void EndTurnButtonPressed()
    {
        // The flag is static on GameManager and is set only when a GameManager component sits on
        // this same object.
        if (gameObject.GetComponent<GameManager>() != null)
        {
            GameManager.m_EndTurnPressed = true;
        }
        Debug.Log("End turn button pressed");
    }

    public void EmbarkButtonPressed()
    {
        GameManager _gameManager = gameObject.GetComponent<GameManager>();
        if (_gameManager != null)
        {
            _gameManager.OnCurrentPlayerEmbarked();
        }
        Debug.Log("Embark button pressed");
    }

    public void RespaunButtonPressed()
    {
        Debug.Log("Respaun button pressed");
    }
    //-----------------------------------

    public void DisplayButtons(bool _embark, bool _endTurnButton, bool _respaunButton)
    {
        m_EmbarkButton.gameObject.SetActive(_embark);
        m_EndTurnButton.gameObject.SetActive(_endTurnButton);
        m_RespaunButton.gameObject.SetActive(_respaunButton);
    }

    #region PopUp
    public void DisplayPopUp(float _duration, string _message)
    {
        // While a pop-up is showing, new requests are dropped rather than queued.
        if (!m_PopUpObject.activeSelf)
        {
            StartCoroutine(PopUpCoroutine(_duration, _message));
        }
    }

    IEnumerator PopUpCoroutine(float _duration, string _message)
    {
        m_PopUpObject.GetComponentInChildren<Text>().text = _message;
        m_PopUpObject.SetActive(true);
        // Counts down by frame time, so the duration is in scaled game time and Time.timeScale
        // changes how long the pop-up stays.
        while(_duration > 0)
        {
            _duration -= Time.deltaTime;
            yield return null;
        }
        m_PopUpObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// _playerID indexes panels in hierarchy order from GetComponentsInChildren, so IDs must match
    /// that order.
    /// </summary>
    public void UpdatePlayerResources(int _playerID, int newValue)
    {
        m_PlayerUIPanels[_playerID].SetResources(newValue);
    }

    public void UpdatePlayerHP(int _playerID, int newValue)
    {
        m_PlayerUIPanels[_playerID].SetHP(newValue);
    }

}
