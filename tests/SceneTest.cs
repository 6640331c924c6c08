using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs and plays the scenes that the start builds.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Engine.frameTime = 0.02f;
        AudioListener.volume = 1;
        Input.touches = new Touch[0];
        Store.AnswerPaid(false);
        foreach (var music in GameObject.FindGameObjectsWithTag("Music"))
            UnityEngine.Object.Destroy(music);
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static T Find<T>() => UnityEngine.Object.FindObjectsOfType<T>().Single();

    protected static GameObject Named(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    /// <summary>The text of a shown label, or null when it is hidden.</summary>
    protected static string Shown(string name) =>
        UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.name == name && t.enabled).Select(t => t.text).SingleOrDefault();

    protected static string Sprite(string name) => Named(name).GetComponent<Image>().sprite.name;

    protected static bool Pressable(string name) =>
        UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.gameObject.name == name && b.enabled);

    protected static void Click(string name) => Assert.True(Program.Click(name), name);

    protected static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
