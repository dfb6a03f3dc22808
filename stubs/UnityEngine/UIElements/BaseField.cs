// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a field with a label and
// an input part holding a value; setting a new value sends a ChangeEvent, SetValueWithoutNotify
// does not.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public abstract class BaseField<TValueType> : VisualElement, INotifyValueChanged<TValueType>
    {
        TValueType m_Value;
        string m_Label;

        protected BaseField(string label, VisualElement visualInput)
        {
            this.visualInput = visualInput ?? new VisualElement();
            Add(this.visualInput);
            this.label = label;
        }

        /// <summary>Shown before the input part; in the tree only while the label is not empty.</summary>
        public Label labelElement { get; } = new Label();

        protected VisualElement visualInput { get; }

        public string label
        {
            get => m_Label;
            set
            {
                m_Label = value;
                labelElement.text = value ?? "";
                if (string.IsNullOrEmpty(value))
                    labelElement.RemoveFromHierarchy();
                else if (labelElement.parent != this)
                    Insert(0, labelElement);
            }
        }

        public virtual TValueType value
        {
            get => m_Value;
            set
            {
                if (EqualityComparer<TValueType>.Default.Equals(m_Value, value))
                    return;
                TValueType previous = m_Value;
                SetValueWithoutNotify(value);
                SendEvent(ChangeEvent<TValueType>.GetPooled(previous, m_Value));
            }
        }

        public virtual void SetValueWithoutNotify(TValueType newValue) => m_Value = newValue;
    }
}
