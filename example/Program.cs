// Loads the "Game" scene and plays it from commands typed one a line, printing what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // The scene is registered before it is loaded. Run(0.1f) plays 0.1 / (1/60) + 0.5 = 6.5,
        // floored to 6 frames, before the first Show.
        Engine.Register("Game", GameScene.Build);
        SceneManager.LoadScene("Game");
        Engine.Run(0.1f);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The split gives at most three parts, so the text of a type command keeps its spaces:
            // "type Review so good" gives Review and "so good".
            string[] words = line.Trim().Split(' ', 3);
            string name = words.Length > 1 ? words[1] : "";
            // A command that fails its check, such as a button name that is not found, falls
            // through to the usage line and runs no frames.
            if (words[0] == "tap")
                Engine.Tap();
            else if (words[0] == "click" && Active<Button>(name) != null)
                Engine.Click(Active<Button>(name));
            else if (words[0] == "key" && Enum.TryParse(name, out KeyCode key))
                Engine.Press(key);
            else if (words[0] == "type" && Active<Text>(name) != null)
                Active<Text>(name).text = words.Length > 2 ? words[2] : "";
            else if (words[0] == "wait" && float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                Engine.Run(seconds);
            else
            {
                Console.WriteLine("commands: tap | click BUTTON | key KEYNAME | type TEXTNAME TEXT | wait SECONDS");
                continue;
            }
            Engine.Run(0.1f);
            Show();
        }
    }

    /// <summary>
    /// Gives the first component of type T whose object has exactly that name, or null; when two
    /// objects share a name, search order decides.
    /// </summary>
    static T Active<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name);

    /// <summary>The active panels, buttons and texts, the ball icons shown and the tag of the piece under the ball.</summary>
    public static void Show()
    {
        var shown = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToList();
        Console.WriteLine("panels: " + string.Join(" ", shown.Where(g => GameScene.Panels.Contains(g.name)).Select(g => g.name)));
        Console.WriteLine("buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)));
        foreach (var text in Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
        var ball = GameObject.FindGameObjectWithTag("Player");
        // The ray starts at the ball's centre, inside its own trigger box, which Raycast passes
        // over, so the hit is the first box below. With no ball or no hit, it prints -.
        string under = ball != null && Physics.Raycast(ball.transform.position, Vector3.down, out RaycastHit hit, Mathf.Infinity) ? hit.collider.tag : "-";
        Console.WriteLine("balls: " + shown.Count(g => g.name == "BallIcon") + ", under the ball: " + under);
    }
}
