// Stand-in for the Unity engine's UI (UnityEngine.UI): images, texts, buttons and input fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.size;
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
        public Graphic placeholder;

        /// <summary>Focus would raise the phone's keyboard; here text comes from the host.</summary>
        public void ActivateInputField()
        {
        }
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            internal readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void RemoveAllListeners()
            {
                listeners.Clear();
            }

            public void Invoke()
            {
                foreach (Action call in listeners.ToList()) call();
            }
        }

        internal override Component Copy(GameObject owner)
        {
            Button copy = (Button)base.Copy(owner);
            copy.onClick = new ButtonClickedEvent();
            // The copy keeps the original's listeners, unlike Unity, whose Instantiate drops
            // listeners added at run time with AddListener.
            copy.onClick.listeners.AddRange(onClick.listeners);
            return copy;
        }
    }
}
