// Stand-in for the Unity engine's UI Toolkit style values (host program, not rebuilt): the
// background repeat, size and position styles, kept as values; nothing is drawn.
using System;

namespace UnityEngine.UIElements
{
    public enum Repeat
    {
        NoRepeat,
        Space,
        Round,
        Repeat
    }

    public struct BackgroundRepeat
    {
        public Repeat x;
        public Repeat y;

        public BackgroundRepeat(Repeat x, Repeat y) { this.x = x; this.y = y; }
    }

    public struct StyleBackgroundRepeat
    {
        public BackgroundRepeat value;

        public static implicit operator StyleBackgroundRepeat(BackgroundRepeat value) => new StyleBackgroundRepeat { value = value };
    }

    public struct BackgroundSize
    {
        public Length x;
        public Length y;

        public BackgroundSize(Length x, Length y) { this.x = x; this.y = y; }
    }

    public struct StyleBackgroundSize
    {
        public BackgroundSize value;

        public static implicit operator StyleBackgroundSize(BackgroundSize value) => new StyleBackgroundSize { value = value };
    }

    public enum BackgroundPositionKeyword
    {
        Center,
        Top,
        Bottom,
        Left,
        Right
    }

    public struct BackgroundPosition
    {
        public BackgroundPositionKeyword keyword;
        public Length offset;

        public BackgroundPosition(BackgroundPositionKeyword keyword, Length offset) { this.keyword = keyword; this.offset = offset; }
    }

    public struct StyleBackgroundPosition
    {
        public BackgroundPosition value;

        public static implicit operator StyleBackgroundPosition(BackgroundPosition value) => new StyleBackgroundPosition { value = value };
    }

    /// <summary>The inline style properties that hold positions, sizes and looks.</summary>
    public partial interface IStyle
    {
        StyleBackgroundRepeat backgroundRepeat { get; set; }
        StyleBackgroundSize backgroundSize { get; set; }
        StyleBackgroundPosition backgroundPositionX { get; set; }
        StyleBackgroundPosition backgroundPositionY { get; set; }
    }

    partial class InlineStyle
    {
        public StyleBackgroundRepeat backgroundRepeat { get; set; }
        public StyleBackgroundSize backgroundSize { get; set; }
        public StyleBackgroundPosition backgroundPositionX { get; set; }
        public StyleBackgroundPosition backgroundPositionY { get; set; }
    }
}
