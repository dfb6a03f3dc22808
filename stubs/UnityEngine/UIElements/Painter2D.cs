// Stand-in for the Unity engine's UI Toolkit vector drawing (host program, not rebuilt): a painter
// that records the paths it strokes, with their colour, width and points; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class MeshGenerationContext
    {
        public Painter2D painter2D { get; } = new Painter2D();
    }

    public class Painter2D
    {
        /// <summary>One stroked path: its points (start, then each segment's points in order).</summary>
        public class StrokedPath
        {
            public Color color;
            public float width;
            public List<Vector2> points = new List<Vector2>();
        }

        List<Vector2> m_Path = new List<Vector2>();

        public Color strokeColor { get; set; } = Color.black;
        public float lineWidth { get; set; } = 1f;

        /// <summary>Every path stroked with this painter, in order.</summary>
        public List<StrokedPath> strokes { get; } = new List<StrokedPath>();

        public void BeginPath() => m_Path = new List<Vector2>();
        public void MoveTo(Vector2 point) => m_Path.Add(point);

        public void BezierCurveTo(Vector2 p1, Vector2 p2, Vector2 p3)
        {
            m_Path.Add(p1);
            m_Path.Add(p2);
            m_Path.Add(p3);
        }

        public void Stroke() => strokes.Add(new StrokedPath { color = strokeColor, width = lineWidth, points = new List<Vector2>(m_Path) });
    }
}
