// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement). The host registers a
// builder per scene name; a load, at the end of the frame, destroys every object and builds anew.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void EndOfFrame()
        {
            if (pending == null)
                return;
            active = pending;
            pending = null;
            foreach (GameObject g in Engine.objects.ToArray())
                if (g.transform.parent == null)
                    Object.Destroy(g);
            Engine.objects.Clear();
            builders[active]();
        }
    }
}
