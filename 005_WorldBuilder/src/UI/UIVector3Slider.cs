using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The sliders for X, Y and Z, and the column that holds their rows.
    /// </summary>
    public class UIVector3Slider : IUIVector3Slider
    {
        public Slider X { get; }
        public Slider Y { get; }
        public Slider Z { get; }
        public VisualElement Root { get; }

        public UIVector3Slider(Slider x, Slider y, Slider z, VisualElement root)
        {
            X = x;
            Y = y;
            Z = z;
            Root = root;
        }
    }
}
