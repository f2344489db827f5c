// Stand-in of the Unity engine's UI (UnityEngine.UI), not the engine itself: the widgets keep their
// state, and the start program presses and prints them.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.black;
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;

        /// <summary>
        /// The handler that the scene wires to the button.
        /// </summary>
        public Action onClick;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Toggle : Component
    {
        bool on;

        /// <summary>
        /// The handler that the scene wires to the toggle.
        /// </summary>
        public Action<bool> onValueChanged;

        /// <summary>
        /// Raises onValueChanged when the value changes, as Unity's Toggle does.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    if (onValueChanged != null)
                    {
                        onValueChanged(value);
                    }
                }
            }
        }
    }
}
