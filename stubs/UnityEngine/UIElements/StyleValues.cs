// Stand-in for the Unity engine's UI Toolkit style values (host program, not rebuilt): the
// background repeat, size and position styles, taken and not kept: nothing is drawn.
using System;

namespace UnityEngine.UIElements
{
    public enum Repeat
    {
        Repeat
    }

    public struct BackgroundRepeat
    {
        public BackgroundRepeat(Repeat x, Repeat y) { }
    }

    public struct StyleBackgroundRepeat
    {
        public static implicit operator StyleBackgroundRepeat(BackgroundRepeat value) => new StyleBackgroundRepeat();
    }

    public struct BackgroundSize
    {
        public BackgroundSize(Length x, Length y) { }
    }

    public struct StyleBackgroundSize
    {
        public static implicit operator StyleBackgroundSize(BackgroundSize value) => new StyleBackgroundSize();
    }

    public enum BackgroundPositionKeyword
    {
        Top,
        Left
    }

    public struct BackgroundPosition
    {
        public BackgroundPosition(BackgroundPositionKeyword keyword, Length offset) { }
    }

    public struct StyleBackgroundPosition
    {
        public static implicit operator StyleBackgroundPosition(BackgroundPosition value) => new StyleBackgroundPosition();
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
