// Stand-in for the Unity engine, which is not here: UI controls, events, scene loading and the keyboard.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> listeners;

        public void AddListener(Action<T> call) => listeners += call;
        public void Invoke(T arg) => listeners?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// This stub's Slider has no minValue and no onValueChanged: the minimum is fixed at 0, and
        /// changing the value notifies nothing, unlike Unity.
        /// </summary>
        public float maxValue = 1f;
        float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, 0f, maxValue); }
        }
    }

    public class Dropdown : Behaviour
    {
        public List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        // Setting a new value raises onValueChanged
        public int value
        {
            get { return current; }
            set
            {
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (value == current)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> options) => this.options.AddRange(options);

        // The caption shows the chosen option: nothing is drawn here
        public void RefreshShownValue()
        {
        }
    }

    public class Toggle : Behaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on = true;

        // Setting a new value raises onValueChanged
        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// This stub loads at once between frames, or at the end of the current frame; Unity
        /// completes LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}

namespace UnityEngine.InputSystem
{
    // One key state serves both input systems
    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public KeyControl aKey => new KeyControl(KeyCode.A);
        public KeyControl dKey => new KeyControl(KeyCode.D);
        public KeyControl wKey => new KeyControl(KeyCode.W);
        public KeyControl spaceKey => new KeyControl(KeyCode.Space);
        public KeyControl leftArrowKey => new KeyControl(KeyCode.LeftArrow);
        public KeyControl rightArrowKey => new KeyControl(KeyCode.RightArrow);
    }

    public class KeyControl
    {
        readonly KeyCode key;

        internal KeyControl(KeyCode key)
        {
            this.key = key;
        }

        public bool isPressed => Engine.held.Contains(key);
        public bool wasPressedThisFrame => Engine.pressed.Contains(key);
    }
}
