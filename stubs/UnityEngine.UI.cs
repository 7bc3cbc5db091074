// Stand-in for the Unity engine's UI module (not rebuilt): images, texts, buttons and canvas scalers
// keep the state that the game sets; the host presses buttons through onClick.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public void SetNativeSize() { }
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; private set; }

        public Button() { onClick = new ButtonClickedEvent { button = this }; }

        /// <summary>Host: the scene's listeners; a click does nothing while not interactable.</summary>
        public class ButtonClickedEvent
        {
            internal Button button;
            internal List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke()
            {
                if (!button.interactable) return;
                foreach (Action call in listeners.ToArray()) call();
            }
        }

        /// <summary>An instantiated button calls the copies of the components it called.</summary>
        internal override void Remap(Dictionary<Object, Object> map)
        {
            var copy = new ButtonClickedEvent { button = this };
            foreach (Action call in onClick.listeners)
            {
                copy.listeners.Add(call.Target is Object target && map.ContainsKey(target)
                    ? (Action)Delegate.CreateDelegate(typeof(Action), map[target], call.Method)
                    : call);
            }
            onClick = copy;
        }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; }
    }
}
