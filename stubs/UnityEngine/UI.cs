// Stand-in for Unity's UI (the engine is not rebuilt): labels, images, buttons that the host clicks
// through onClick.Invoke, and the scroll view's settings.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private List<Action> mListeners = new List<Action>();

        public void AddListener(Action call) { mListeners.Add(call); }
        public void Invoke() { mListeners.ForEach(l => l()); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ScrollRect : Component
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
    }
}
