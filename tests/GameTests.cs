/*
 * Drives the game scripts through Host frames on the board that Scene.Build makes, and checks
 * objects, tilemap colours, UI texts and the captured console. The constructor clears the engine's
 * statics, seeds Random, resets the end-turn flag, redirects Console into m_Log, then builds and
 * awakens a fresh scene, so every test starts from the same board. Time moves only through
 * Host.Frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One class, so the tests, which share the engine's static state, run one at a time.
public class GameTests
{
    readonly SpawnManager m_Spawn;
    readonly UIManager m_UI;
    readonly StringWriter m_Log = new StringWriter();

    public GameTests()
    {
        Host.Reset();
        // A fixed seed keeps rock and resource placement the same on every run.
        UnityEngine.Random.InitState(2);
        // Host.Reset leaves this static flag alone, so a test that set it would otherwise leak
        // into the next.
        GameManager.m_EndTurnPressed = false;
        Console.SetOut(m_Log);
        Scene.Build();
        Host.Awake();
        m_Spawn = Object.FindObjectOfType<SpawnManager>();
        m_UI = Object.FindObjectOfType<UIManager>();
    }

    static Vector3 At(float _x, float _y) => new Vector3(_x, _y);

    static bool Within(GameObject _object, int _min, int _max) =>
        new[] { _object.transform.position.x, _object.transform.position.y }.All(c => c >= _min && c <= _max);

    [Fact]
    public void BoardSetUpPutsPlayersInCornersAndObjectsInside()
    {
        Assert.Equal(new[] { At(0, 9), At(0, 0), At(9, 0), At(9, 9) }, m_Spawn.m_Players.Select(p => p.transform.position));
        Assert.All(m_Spawn.m_Rocks, r => Assert.True(Within(r, 1, 8)));
        // Resources must land in the centre block from 4 to 5, and no two placed objects may share
        // a cell.
        Assert.All(m_Spawn.m_Resources, r => Assert.True(Within(r, 4, 5)));
        GameObject[] placed = m_Spawn.m_Rocks.Concat(m_Spawn.m_Resources).ToArray();
        Assert.Equal(placed.Length, placed.Select(o => o.transform.position).Distinct().Count());
        Assert.Same(m_Spawn.m_Players[2], m_Spawn.GetObjectAtPosition(At(9, 0)));
    }

    [Fact]
    public void CellLookUpSeesThisFramesMovesCrocOverResourceOverRockOverPlayer()
    {
        // Rock, resource and croc are piled one by one on Player 2's corner with a frame after
        // each, so each newer kind must win the cell.
        foreach (GameObject o in new[] { m_Spawn.m_Rocks[0], m_Spawn.m_Resources[0], m_Spawn.m_Croc })
        {
            o.transform.position = At(0, 0);
            Host.Frame(0.1f);
            // (0.2, -0.3) must count as cell (0, 0), even though flooring would put -0.3 in row
            // -1.
            Assert.Same(o, m_Spawn.GetObjectAtPosition(At(0.2f, -0.3f)));
        }
        // (0, 5) is empty by placement, and (-3, 4) lies off the board.
        Assert.Null(m_Spawn.GetObjectAtPosition(At(0, 5)));
        Assert.Null(m_Spawn.GetObjectAtPosition(At(-3, 4)));
    }

    [Fact]
    public void PlayerRevivesAtItsCornerAfterTheRoundsToRespawn()
    {
        GameObject player = m_Spawn.m_Players[0];
        player.SetActive(false);
        player.transform.position = At(4, 4);
        // Two IDied calls bring a dead player back at its starting corner, and the count starts
        // again after a revival.
        m_Spawn.IDied(player);
        Assert.False(player.activeSelf);
        m_Spawn.IDied(player);
        Assert.True(player.activeSelf);
        Assert.Equal(At(0, 9), player.transform.position);
        player.SetActive(false);
        m_Spawn.IDied(player);
        Assert.False(player.activeSelf);
        m_Spawn.IDied(player);
        Assert.True(player.activeSelf);
    }

    [Fact]
    public void ResourceRespawnsOneAtATimeOnTheFreeCellOfTheOffsetArea()
    {
        // The rocks fill three of the four centre cells, leaving (5, 5) as the only free one.
        m_Spawn.m_Rocks[0].transform.position = At(4, 4);
        m_Spawn.m_Rocks[1].transform.position = At(4, 5);
        m_Spawn.m_Rocks[2].transform.position = At(5, 4);
        Array.ForEach(m_Spawn.m_Resources, r => r.SetActive(false));
        Host.Frame(0.1f);
        m_Spawn.RespawnAnInactiveResource();
        Assert.True(m_Spawn.m_Resources[0].activeSelf);
        Assert.False(m_Spawn.m_Resources[1].activeSelf);
        Assert.Equal(At(5, 5), m_Spawn.m_Resources[0].transform.position);
    }

    static Vector3Int[] Dimmed(Tilemap _tilemap) =>
        (from x in Enumerable.Range(0, Scene.c_Size) from y in Enumerable.Range(0, Scene.c_Size)
         let cell = new Vector3Int(x, y, 0) where _tilemap.GetColor(cell).a != 1 select cell).ToArray();

    static void Click(float _x, float _y)
    {
        Input.mousePosition = At(_x, _y);
        Host.Frame(0.1f, KeyCode.Mouse0);
    }

    [Fact]
    public void ClickedTileIsDimmedUntilTheNextClickOrQuit()
    {
        Tilemap tilemap = Object.FindObjectOfType<Tilemap>();
        // Pixel (35, 72) is world (5 + (0.35 - 0.5) * 10, 5 + (0.72 - 0.5) * 10) = (3.5, 7.2),
        // which is cell (3, 7).
        Click(35, 72);
        // Refreshing another cell must not bring back the dimmed cell's full colour.
        tilemap.RefreshTile(new Vector3Int(0, 0, 0));
        Assert.Equal(new[] { new Vector3Int(3, 7, 0) }, Dimmed(tilemap));
        Assert.Equal(0.8f, tilemap.GetColor(new Vector3Int(3, 7, 0)).a);
        Click(55, 15);
        Assert.Equal(new[] { new Vector3Int(5, 1, 0) }, Dimmed(tilemap));
        Host.Quit();
        Assert.Empty(Dimmed(tilemap));
        // Pixel x 150 is world x 15, off the board, so nothing is dimmed.
        Click(150, 50);
        Assert.Empty(Dimmed(tilemap));
    }

    [Fact]
    public void PausePopUpShowsForTwoSecondsAndDropsRequestsMeanwhile()
    {
        Text message = m_UI.m_PopUpObject.GetComponentInChildren<Text>();
        // Frames are 0.5 s: the Paused pop-up outlasts the P frame and three more, the Other
        // request made meanwhile is dropped, and one further frame hides it.
        Host.Frame(0.5f, KeyCode.P);
        m_UI.DisplayPopUp(2f, "Other");
        for (int i = 0; i < 3; i++)
            Host.Frame(0.5f);
        Assert.True(m_UI.m_PopUpObject.activeSelf);
        Assert.Equal("Paused", message.text);
        Host.Frame(0.5f);
        Assert.False(m_UI.m_PopUpObject.activeSelf);
    }

    [Fact]
    public void EscapeAsksForTheMainMenu()
    {
        Host.Frame(0.1f, KeyCode.Escape);
        Assert.Equal("MainMenu", SceneManager.loadedScene);
    }

    [Fact]
    public void TurnButtonsReachTheGameManager()
    {
        Button[] buttons = { m_UI.m_EmbarkButton, m_UI.m_EndTurnButton, m_UI.m_RespaunButton };
        Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.gameObject.activeSelf));
        m_UI.EmbarkButtonPressed();
        Assert.Equal(new[] { false, true, false }, buttons.Select(b => b.gameObject.activeSelf));
        // The flag is set at once and consumed only by the next frame's Update, which moves the
        // turn to index 1.
        m_UI.EndTurnButtonPressed();
        Assert.True(GameManager.m_EndTurnPressed);
        Host.Frame(0.1f);
        Assert.False(GameManager.m_EndTurnPressed);
        Assert.Equal(1, m_UI.GetComponent<GameManager>().m_CurrentPlayer);
        Assert.True(m_UI.m_EmbarkButton.gameObject.activeSelf);
        m_UI.RespaunButtonPressed();
        Assert.Contains("Turn of Player 2", m_Log.ToString());
        Assert.Contains("Respaun button pressed", m_Log.ToString());
    }

    [Fact]
    public void IDiedIgnoresNonPlayersAndTurnButtonsSetNothingWithoutAGameManager()
    {
        GameObject player = m_Spawn.m_Players[0];
        player.tag = "Untagged";
        player.SetActive(false);
        m_Spawn.IDied(player);
        m_Spawn.IDied(player);
        Assert.False(player.activeSelf);
        // A UIManager with no GameManager on its object must change neither the shared flag nor
        // the scene's Embark button.
        UIManager alone = new GameObject("Alone").AddComponent<UIManager>();
        alone.EndTurnButtonPressed();
        alone.EmbarkButtonPressed();
        Assert.False(GameManager.m_EndTurnPressed);
        Assert.True(m_UI.m_EmbarkButton.gameObject.activeSelf);
    }

    [Fact]
    public void PlayerPanelsAreUpdatedInHierarchyOrder()
    {
        m_UI.UpdatePlayerResources(2, 3);
        m_UI.UpdatePlayerHP(2, 40);
        // Index 2 is the third panel in hierarchy order, Panel 3.
        PlayerUIPanel panel = UIManager.m_PlayerUIPanels[2];
        Assert.Equal("Panel 3", panel.gameObject.name);
        Assert.Equal(("3", "40"), (panel.m_ResourcesText.text, panel.m_HPText.text));
    }
}
