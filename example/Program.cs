// Plays the engine's part: builds the scene, feeds a command a line from standard input, runs a
// frame after each and prints what a screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Game seconds per simulated frame; wait 0.25 runs three frames, at t = 0, 0.1 and 0.2.
const float c_FrameTime = 0.1f;
// Build must come first, because Host sends Awake only to objects that already exist.
Scene.Build();
Host.Awake();
SpawnManager spawn = Object.FindObjectOfType<SpawnManager>();
Tilemap tilemap = Object.FindObjectOfType<Tilemap>();
UIManager ui = Object.FindObjectOfType<UIManager>();
// A press reaches the handler only while its button is active, as a hidden button cannot be
// clicked.
Dictionary<string, (Button button, Action press)> buttons = new Dictionary<string, (Button, Action)>
{
    ["Embark"] = (ui.m_EmbarkButton, ui.EmbarkButtonPressed),
    ["EndTurn"] = (ui.m_EndTurnButton, ui.EndTurnButtonPressed),
    ["Respawn"] = (ui.m_RespaunButton, ui.RespaunButtonPressed),
};
Console.WriteLine("Board: 1-4 players, # rock, * resource, C croc, . tile, + dimmed tile");
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    // Two empty words are appended so that words[1] and words[2] always exist; a bare wait then
    // fails TryParse and prints the usage.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").Append("").ToArray();
    // X and Y are screen pixels; the camera set up in Scene.Build gives ten pixels a cell, so
    // click 35 72 selects cell (3, 7).
    if (words[0] == "click" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
    {
        Input.mousePosition = new Vector3(x, y);
        // Mouse0 counts as pressed for this frame only, since Host.Frame clears the pressed set
        // each frame.
        Host.Frame(c_FrameTime, KeyCode.Mouse0);
    }
    else if (words[0] == "key" && (words[1] == "P" || words[1] == "Escape"))
        Host.Frame(c_FrameTime, Enum.Parse<KeyCode>(words[1]));
    else if (words[0] == "button" && buttons.TryGetValue(words[1], out var button))
    {
        if (button.button.gameObject.activeSelf)
            button.press();
        // The frame runs even when the button is hidden, so the command still advances time.
        Host.Frame(c_FrameTime);
    }
    else if (words[0] == "wait" && float.TryParse(words[1], out float seconds))
        for (float t = 0; t < seconds; t += c_FrameTime)
            Host.Frame(c_FrameTime);
    else
    {
        Console.WriteLine("Commands: click X Y | key P | key Escape | button Embark | button EndTurn | button Respawn | wait S");
        continue;
    }
    // Once a script asks for another scene, as Escape does, the run prints the scene's name and
    // ends without OnApplicationQuit or a last drawing.
    if (SceneManager.loadedScene != null)
    {
        Console.WriteLine("Scene asked for: " + SceneManager.loadedScene);
        return;
    }
    Show();
}
// End of input sends OnApplicationQuit to active objects, then draws once more to show what
// quitting changed, such as a dimmed tile restored.
Host.Quit();
Show();

void Show()
{
    Console.WriteLine();
    // Rows run from y = 9 down to 0, so y grows upward as on screen.
    for (int y = Scene.c_Size - 1; y >= 0; y--)
    {
        char[] row = new char[Scene.c_Size];
        for (int x = 0; x < Scene.c_Size; x++)
        {
            GameObject o = spawn.GetObjectAtPosition(new Vector3(x, y));
            // An empty cell shows '+' when its drawn alpha is below 1, as a clicked tile's is;
            // GetObjectAtPosition decides which object shows on a shared cell.
            row[x] = o == null ? (tilemap.GetColor(new Vector3Int(x, y, 0)).a < 1 ? '+' : '.')
                : o.tag == "Player" ? o.name[^1] : o == spawn.m_Croc ? 'C' : spawn.m_Rocks.Contains(o) ? '#' : '*';
        }
        Console.WriteLine(new string(row));
    }
    Console.WriteLine("Buttons: " + string.Join(" ", buttons.Keys.Where(k => buttons[k].button.gameObject.activeSelf)));
    if (ui.m_PopUpObject.activeSelf)
        Console.WriteLine("Pop-up: " + ui.m_PopUpObject.GetComponentInChildren<Text>().text);
    foreach (PlayerUIPanel panel in UIManager.m_PlayerUIPanels)
        Console.WriteLine($"{panel.gameObject.name}: resources {panel.m_ResourcesText.text}, HP {panel.m_HPText.text}");
}

/// <summary>The game's scene, built in code as the engine would load it; Awake is not sent.</summary>
public static class Scene
{
    public const int c_Size = 10;

    public static void Build()
    {
        Grid grid = new GameObject("Grid").AddComponent<Grid>();
        Tilemap tilemap = Child<Tilemap>("Tilemap", grid);
        Tile blank = new Tile();
        for (int x = 0; x < c_Size; x++)
            for (int y = 0; y < c_Size; y++)
                tilemap.SetTile(new Vector3Int(x, y, 0), blank);

        // Centred on (5, 5) with a half-height of 5 and a 100 by 100 pixel view, the camera shows
        // world 0 to 10 on both axes.
        Camera.main = new GameObject("Main Camera").AddComponent<Camera>();
        Camera.main.transform.position = new Vector3(5, 5, -10);
        Camera.main.orthographicSize = 5;
        Camera.main.pixelWidth = Camera.main.pixelHeight = 100;

        SelectTile selectTile = new GameObject("SelectTile").AddComponent<SelectTile>();
        selectTile.m_Grid = grid;
        selectTile.m_Tilemap = tilemap;

        SpawnManager spawn = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        spawn.m_Tilemap = tilemap;
        // Show, and IDied as the tests show, rely on the Player tag.
        spawn.m_Players = Objects("Player", 4);
        foreach (GameObject player in spawn.m_Players)
        {
            player.tag = "Player";
            player.AddComponent<PlayerMovement>();
        }
        spawn.m_Rocks = Objects("Rock", 3);
        spawn.m_Resources = Objects("Resource", 2);
        spawn.m_Croc = new GameObject("Croc");
        spawn.m_Croc.transform.position = new Vector3(2, 7);

        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        // Panels are made in order under the canvas; the tests find UIManager.m_PlayerUIPanels in
        // this hierarchy order.
        for (int i = 1; i <= 4; i++)
        {
            PlayerUIPanel panel = Child<PlayerUIPanel>("Panel " + i, canvas);
            panel.m_ResourcesText = Child<Text>("Resources", panel);
            panel.m_ResourcesText.text = "0";
            panel.m_HPText = Child<Text>("HP", panel);
            panel.m_HPText.text = "100";
        }
        UIManager ui = new GameObject("UI").AddComponent<UIManager>();
        ui.m_Canvas = canvas;
        ui.m_EmbarkButton = Child<Button>("Embark", canvas);
        ui.m_EndTurnButton = Child<Button>("EndTurn", canvas);
        ui.m_RespaunButton = Child<Button>("Respawn", canvas);
        ui.m_PopUpObject = new GameObject("PopUp");
        ui.m_PopUpObject.transform.SetParent(canvas.transform);
        Child<Text>("Message", ui.m_PopUpObject.transform);
        ui.m_PopUpObject.SetActive(false);
        // GameManager shares the UI's object, which is where its GetComponent<UIManager> calls
        // look, and it gets the very array of players that SpawnManager holds.
        ui.gameObject.AddComponent<GameManager>().m_Players = spawn.m_Players;
    }

    static GameObject[] Objects(string _name, int _count) =>
        Enumerable.Range(1, _count).Select(i => new GameObject(_name + " " + i)).ToArray();

    static T Child<T>(string _name, Component _parent) where T : Component, new()
    {
        T child = new GameObject(_name).AddComponent<T>();
        child.transform.SetParent(_parent.transform);
        return child;
    }
}
