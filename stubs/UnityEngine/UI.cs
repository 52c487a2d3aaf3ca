// Stand-in for Unity's UI components (UnityEngine.UI): they hold what the scripts set, with no renderer; a field
// and a dropdown tell their listeners when their value changes.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        string _text = string.Empty;
        public event Action<string> onValueChanged;

        public string text
        {
            get { return _text; }
            set
            {
                if (_text == value)
                    return;
                _text = value;
                if (onValueChanged != null)
                    onValueChanged(value);
            }
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Dropdown : Behaviour
    {
        public List<OptionData> options = new List<OptionData>();
        int _value;
        public event Action<int> onValueChanged;

        public int value
        {
            get { return _value; }
            set
            {
                // The value is not clamped to the options range here; Unity's Dropdown clamps it
                // between 0 and the last option.
                if (_value == value)
                    return;
                _value = value;
                if (onValueChanged != null)
                    onValueChanged(value);
            }
        }

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }
}
