// Stand-in for the Unity engine (UnityEngine): the object tree, its components and the player loop that
// runs the scripts, so that the game's scripts run without Unity. Only what the scripts and the example use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>Copies the original's whole object with its children and components; the copy's scripts wake at once.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = source.Copy(copies);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                // References into the copied hierarchy point at the copies, as Unity does.
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped)) field.SetValue(component, mapped);
                }
            }
            // Awake runs here for every copied script, even on an inactive object; Unity waits
            // until the object is active in the hierarchy.
            foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour>().ToList()) script.Wake();
            return (T)copies[original];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component).gameObject;
            gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent, prefab;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // A new object gets a RectTransform here, whereas Unity's new GameObject gets a plain
            // Transform.
            AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        /// <summary>Host only: the object becomes a prefab, outside every scene.</summary>
        public void MakePrefab()
        {
            prefab = true;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal GameObject root { get { return transform.parent == null ? this : transform.parent.gameObject.root; } }
        internal bool inScene { get { return !destroyed && !root.prefab; } }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity would also send OnEnable or OnDisable, and Awake on a
            // first activation.
            active = value;
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches; Unity also reads a name containing '/' as a path through
            // the hierarchy.
            return Engine.Live().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name) { active = active, tag = tag };
            copies[this] = copy;
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component copied = component.Copy(copy);
                copy.components.Add(copied);
                copies[component] = copied;
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.Copy(copies).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void Remove()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.Remove();
            transform.SetParent(null, false);
            destroyed = true;
            foreach (Component component in components) component.destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>Depth first from this object, inactive objects included.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            // Unity's GetComponentInChildren, by default, skips inactive objects.
            for (int i = 0; found == null && i < transform.childCount; i++) found = transform.GetChild(i).GetComponentInChildren<T>();
            return found;
        }

        internal virtual Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, () => Call(methodName));
        }

        /// <summary>Runs to the first yield now; WaitForSeconds resumes it after that time, anything else on the next frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext() == false) return;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            Engine.Schedule(this, wait == null ? 0 : wait.seconds, () => StartCoroutine(routine));
        }

        internal void Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null) return;
            try { method.Invoke(this, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            // Only a direct child with that exact name matches; Unity's Transform.Find also
            // follows paths such as a/b.
            return children.FirstOrDefault(child => child.gameObject.name == n);
        }

        /// <summary>
        /// worldPositionStays is ignored and the local position, rotation and scale never change;
        /// Unity, given true, adjusts them to keep the world placement.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        internal override Component Copy(GameObject owner)
        {
            Transform copy = (Transform)base.Copy(owner);
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    /// <summary>Every object here is UI, so every transform is a RectTransform; its anchors sit at its pivot.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>The scene's objects, the scheduled calls and the frame, shared by the stand-in's classes.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Tuple<double, Component, Action>> timers = new List<Tuple<double, Component, Action>>();
        static double now;

        internal static List<GameObject> Live()
        {
            return objects.Where(o => o.inScene).ToList();
        }

        internal static void Schedule(Component owner, float delay, Action call)
        {
            timers.Add(Tuple.Create(now + delay, owner, call));
        }

        internal static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            // Of Unity's messages only Awake, Start and Update are sent, besides Invoke targets;
            // OnEnable, LateUpdate and OnDestroy never run.
            List<MonoBehaviour> scripts = Live().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts)
            {
                if (script.started == false && Runs(script))
                {
                    script.started = true;
                    script.Call("Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.started && Runs(script)) script.Call("Update");
            }
            foreach (Tuple<double, Component, Action> timer in timers.Where(t => t.Item1 <= now + 1e-6).OrderBy(t => t.Item1).ToList())
            {
                timers.Remove(timer);
                if (timer.Item2.destroyed == false) timer.Item3();
            }
            foreach (Object obj in toDestroy.ToList())
            {
                if (obj is GameObject gameObject) gameObject.Remove();
                else if (obj is Component component) { component.gameObject.components.Remove(component); component.destroyed = true; }
            }
            toDestroy.Clear();
            Input.released = null;
            timers.RemoveAll(t => t.Item2.destroyed);
        }

        static bool Runs(MonoBehaviour script)
        {
            return script.destroyed == false && script.enabled && script.gameObject.activeInHierarchy;
        }
    }
}
