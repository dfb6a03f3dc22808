// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): three number fields X, Y
// and Z in its input part; a change of one of them changes the vector.
namespace UnityEngine.UIElements
{
    public class Vector3Field : BaseField<Vector3>
    {
        readonly FloatField m_X = new FloatField("X");
        readonly FloatField m_Y = new FloatField("Y");
        readonly FloatField m_Z = new FloatField("Z");

        public Vector3Field() : this(null) { }

        public Vector3Field(string label) : base(label, new VisualElement())
        {
            foreach (FloatField axis in new[] { m_X, m_Y, m_Z })
            {
                visualInput.Add(axis);
                axis.RegisterValueChangedCallback(evt =>
                {
                    evt.StopPropagation();
                    value = new Vector3(m_X.value, m_Y.value, m_Z.value);
                });
            }
        }

        public override void SetValueWithoutNotify(Vector3 newValue)
        {
            base.SetValueWithoutNotify(newValue);
            m_X.SetValueWithoutNotify(newValue.x);
            m_Y.SetValueWithoutNotify(newValue.y);
            m_Z.SetValueWithoutNotify(newValue.z);
        }
    }
}
