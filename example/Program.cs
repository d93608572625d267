// Starts the game: loads Main, reads one command a line and prints what a player would see.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: hold KEY[+KEY] FRAMES | frames N | drag X1 Y1 X2 Y2 | rightclick | scroll N | click METHOD [N] | quit";

    public static void Main()
    {
        Host.RegisterScenes();
        SceneManager.LoadScene("Main");
        // The frame that loads Main, then the one in which it starts.
        Host.Hold(1);
        Console.WriteLine(Help);
        Show();
        string line;
        // The loop ends when quit clears Application.isPlaying or when input runs out. The state
        // is shown again only after a command that ran.
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && Run(words))
            {
                Show();
            }
        }
        Console.WriteLine(Application.isPlaying ? "end of input" : "quit");
    }

    static bool Run(string[] words)
    {
        // numbers lines up with words from the second word on, so numbers[0] is words[1]. A word
        // that is not a number becomes NaN, and every comparison with NaN is false. So "frames x"
        // fails its guard and falls through to the unknown-command message.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : float.NaN).ToArray();
        switch (words[0])
        {
            // Example: "hold Space+A 10" holds both keys for 10 frames. A fractional count such as
            // 2.7 is cut to 2, and a negative one is refused.
            case "hold" when words.Length == 3 && numbers[1] >= 0:
                // A name that does not parse becomes -1, which no key has, so it is refused below.
                // Enum.TryParse also takes digits and matches case, so "2" means the third key, D,
                // while "7" and "space" are refused.
                KeyCode[] keys = words[1].Split('+').Select(k => Enum.TryParse(k, out KeyCode key) ? key : (KeyCode)(-1)).ToArray();
                if (keys.Any(k => !Enum.IsDefined(k)))
                {
                    Console.WriteLine("unknown key in " + words[1] + "; keys: " + string.Join(", ", Enum.GetNames<KeyCode>()));
                    return false;
                }
                Host.Hold((int)numbers[1], keys);
                return true;
            case "frames" when words.Length == 2 && numbers[0] >= 0:
                Host.Hold((int)numbers[0]);
                return true;
            case "drag" when words.Length == 5 && !numbers.Any(float.IsNaN):
                Host.Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]));
                return true;
            case "rightclick":
                Host.RightClick();
                return true;
            case "scroll" when words.Length == 2 && !float.IsNaN(numbers[0]):
                Host.Scroll(numbers[0]);
                return true;
            // && binds tighter than ||, so an argument, when given, must parse as an int; it
            // reaches the method boxed.
            case "click" when words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out _):
                if (Host.Click(words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray()))
                {
                    return true;
                }
                Console.WriteLine("no button " + string.Join(" ", words.Skip(1)) + " in this scene");
                return false;
            // Returns false so nothing is shown, and the loop then stops on isPlaying.
            case "quit":
                Application.Quit();
                return false;
        }
        Console.WriteLine("unknown command: " + string.Join(" ", words) + "; " + Help);
        return false;
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", time " + Time.time.ToString("F2") + " s");
        // Only active objects are listed, in the order of the object list, each with its x and y
        // and what its components show. A sprite renderer holding no sprite prints an empty name.
        foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
        {
            string seen = "  " + o.name + " " + (Vector2)o.transform.position;
            Camera camera = o.GetComponent<Camera>();
            Text text = o.GetComponent<Text>();
            SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
            LineRenderer line = o.GetComponent<LineRenderer>();
            AudioSource sound = o.GetComponent<AudioSource>();
            seen += camera != null ? " size " + camera.orthographicSize : "";
            seen += text != null ? " text \"" + text.text + "\"" : "";
            seen += sprite != null && sprite.enabled ? " sprite " + sprite.sprite?.name : "";
            seen += line != null && line.enabled ? " line of " + line.positionCount + " points" : "";
            seen += sound != null && sound.isPlaying ? " sound playing" : "";
            Console.WriteLine(seen);
        }
    }
}
