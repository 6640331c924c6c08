// Stand-in for Unity's UI (namespace UnityEngine.UI) and scene loading
// (UnityEngine.SceneManagement), with only the members that the scripts, the start and the tests use.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Behaviour
    {
        /// <summary>The click handler, which the scene sets.</summary>
        public Action onClick;

        /// <summary>A click does nothing on a disabled button or an inactive object.</summary>
        public void Click()
        {
            if (enabled && gameObject.activeInHierarchy)
                onClick();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene registered under this name in Engine.scenes is built at the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
