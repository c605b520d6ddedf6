// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement), with the host's part of the
// player loop: the scene builders and the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string requested;

        /// <summary>Host only: the scene loaded last.</summary>
        public static string sceneName { get; private set; }

        /// <summary>Host only: the scene's root objects, inactive ones included.</summary>
        public static List<GameObject> roots
        {
            get { return Engine.Live().Where(o => o.transform.parent == null).ToList(); }
        }

        /// <summary>Host only: what builds the named scene's objects with their fields set.</summary>
        public static void AddScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            requested = name;
        }

        /// <summary>Host only: one frame. Start for new scripts, Update on active ones, then due Invokes, coroutines
        /// and animation events, then pending destroys, then a requested scene load.</summary>
        public static void Frame(float deltaTime)
        {
            Engine.Frame(deltaTime);
            if (requested == null) return;
            string name = requested;
            requested = null;
            foreach (GameObject root in roots.Where(o => o.persistent == false)) root.Remove();
            int first = Engine.objects.Count;
            builders[name]();
            sceneName = name;
            List<MonoBehaviour> scripts = Engine.objects.Skip(first).Where(o => o.inScene).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts) script.Wake();
        }
    }
}
