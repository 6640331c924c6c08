// The start: builds and loads the "Menu" scene and plays the game on commands from standard input
// (click NAME, tap X Y, swipe X1 Y1 X2 Y2, wait SECONDS, quit), printing what the screen shows after
// each. Screen pixels run from 0,0 at the bottom left to 540,960.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // LoadScene only records the name; this frame builds the menu and runs its Awake and
        // Start, so the first Print sees it set up.
        Engine.Frame();
        Print();
        // Stops at end of input or at a line that trims to quit; every other nonblank line is
        // followed by a Print, even when the command fails.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (!Command(words))
                Console.WriteLine("cannot do: " + line.Trim());
            Print();
        }
    }

    static bool Command(string[] words)
    {
        // A word that is not a number becomes NaN, which count rejects, so "tap 10 x" gives 10,
        // NaN and fails; the invariant culture means the decimal point is always a dot.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        bool count(int n) => numbers.Length == n && !numbers.Any(float.IsNaN);
        switch (words[0])
        {
            case "click" when words.Length == 2:
                return Click(words[1]);
            case "tap" when count(2):
                Tap(numbers[0], numbers[1]);
                return true;
            case "swipe" when count(4):
                Swipe(numbers[0], numbers[1], numbers[2], numbers[3]);
                return true;
            case "wait" when count(1):
                Wait(numbers[0]);
                return true;
        }
        return false;
    }

    /// <summary>Presses the first shown, enabled button of that name in a frame, and plays one more.</summary>
    public static bool Click(string name)
    {
        // Only buttons on objects active in the hierarchy are found, so the pause panel's Menu
        // button is missing until a script activates the panel; among buttons with the same name,
        // the one created first wins.
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name && b.enabled);
        if (button == null)
            return false;
        // The click runs inside the frame, between FixedUpdate and Update; the second frame builds
        // and starts any scene the click asked for, and lets Update react.
        Engine.Frame(button.Click);
        Engine.Frame();
        return true;
    }

    static void Touch(TouchPhase phase, float x, float y)
    {
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
        Engine.Frame();
    }

    public static void Tap(float x, float y)
    {
        Touch(TouchPhase.Began, x, y);
        Touch(TouchPhase.Ended, x, y);
        // Cleared so that later frames do not see the Ended touch again and keep reading
        // GetMouseButtonUp as true.
        Input.touches = new Touch[0];
    }

    public static void Swipe(float x1, float y1, float x2, float y2)
    {
        Touch(TouchPhase.Began, x1, y1);
        for (int step = 1; step <= 10; step++)
            Touch(TouchPhase.Moved, x1 + (x2 - x1) * step / 10, y1 + (y2 - y1) * step / 10);
        Touch(TouchPhase.Ended, x2, y2);
        Input.touches = new Touch[0];
    }

    public static void Wait(float seconds)
    {
        // Counts frames, not game time: wait 1 plays 50 frames of 0.02, and those frames add no
        // game time while Time.timeScale is 0.
        for (int frame = 0; frame < Math.Round(seconds / Engine.frameTime); frame++)
            Engine.Frame();
    }

    public static Vector3 OnScreen(GameObject obj) => Camera.main.WorldToScreenPoint(obj.transform.position);

    static void Print()
    {
        Console.WriteLine("== scene " + Engine.sceneName);
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
            Console.WriteLine(text.gameObject.name + ": " + text.text);
        var images = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null)
            .Select(i => i.gameObject.name + "[" + i.sprite.name + (i.color.a < 1 ? ", dimmed" : "") + "]");
        // Cubes and stars are left out here because the tag loop below lists them with their
        // positions.
        var renderers = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
            .Where(r => r.sprite != null && r.GetComponent<IceCube>() == null && r.GetComponent<Star>() == null)
            .Select(r => r.gameObject.name + "[" + r.sprite.name + "]");
        Console.WriteLine("images: " + string.Join(", ", images.Concat(renderers)));
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled).Select(b => b.gameObject.name);
        Console.WriteLine("buttons: " + string.Join(", ", buttons));
        // Prefab templates sit under the inactive Prefabs holder, so only live copies are listed;
        // an object at world -2.3, 5.5 prints at 49 1008, above the top edge.
        foreach (var tag in new[] { "IceCube", "IceCubeSwipe", "Star" })
            foreach (var obj in GameObject.FindGameObjectsWithTag(tag))
            {
                var at = OnScreen(obj);
                var cube = obj.GetComponent<IceCube>();
                // A cube reads ice while its ice renderer is enabled and toy otherwise; stars get
                // no state.
                var state = cube == null ? "" : cube.RenderIce.enabled ? " ice" : " toy";
                Console.WriteLine(tag + " at " + Math.Round(at.x) + " " + Math.Round(at.y) + state);
            }
    }
}
