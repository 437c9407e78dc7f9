// Stand-in for the Unity engine (not the engine): the UI fields the menus use, with no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float m_flValue;

        /// <summary>
        /// Kept within 0..1.
        /// </summary>
        public float value
        {
            get => m_flValue;
            set => m_flValue = Math.Clamp(value, 0.0f, 1.0f);
        }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class RawImage : Behaviour
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        public List<string> options = new();
        public int value;

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> options) => this.options.AddRange(options);
    }
}
