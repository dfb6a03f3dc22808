// Stand-in for the Unity engine's UI Toolkit vector drawing (host program, not rebuilt): a painter
// that records the colour of each path it strokes; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class MeshGenerationContext
    {
        public Painter2D painter2D { get; } = new Painter2D();
    }

    public class Painter2D
    {
        /// <summary>One stroked path.</summary>
        public class StrokedPath
        {
            public Color color;
        }

        public Color strokeColor { get; set; } = Color.black;
        public float lineWidth { get; set; } = 1f;

        /// <summary>Every path stroked with this painter, in order.</summary>
        public List<StrokedPath> strokes { get; } = new List<StrokedPath>();

        public void BeginPath() { }
        public void MoveTo(Vector2 point) { }
        public void BezierCurveTo(Vector2 p1, Vector2 p2, Vector2 p3) { }

        public void Stroke() => strokes.Add(new StrokedPath { color = strokeColor });
    }
}
