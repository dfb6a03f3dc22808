// Stand-in for the Unity engine's UI Toolkit style values (host program, not rebuilt): the inline
// style properties the project sets, kept as values; nothing is drawn.
using System;

namespace UnityEngine.UIElements
{
    public enum StyleKeyword
    {
        Undefined,
        Null,
        Auto,
        None,
        Initial
    }

    public enum LengthUnit
    {
        Pixel,
        Percent
    }

    public struct Length
    {
        public float value;
        public LengthUnit unit;

        public Length(float value, LengthUnit unit = LengthUnit.Pixel) { this.value = value; this.unit = unit; }

        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);

        public static implicit operator Length(float value) => new Length(value);
    }

    /// <summary>A length, or no value (keyword Null) when it was never set.</summary>
    public struct StyleLength
    {
        public Length value;
        public StyleKeyword keyword;

        public StyleLength(Length value) { this.value = value; keyword = StyleKeyword.Undefined; }

        public static implicit operator StyleLength(float value) => new StyleLength(new Length(value));
        public static implicit operator StyleLength(Length value) => new StyleLength(value);
    }

    public struct StyleColor
    {
        public Color value;
        public StyleKeyword keyword;

        public StyleColor(Color value) { this.value = value; keyword = StyleKeyword.Undefined; }

        public static implicit operator StyleColor(Color value) => new StyleColor(value);
    }

    public struct StyleBackground
    {
        public Texture2D value;

        public StyleBackground(Texture2D value) { this.value = value; }

        public static implicit operator StyleBackground(Texture2D value) => new StyleBackground(value);
    }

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

    public enum FlexDirection
    {
        Column,
        ColumnReverse,
        Row,
        RowReverse
    }

    public enum Position
    {
        Relative,
        Absolute
    }

    /// <summary>The inline style properties that hold positions, sizes and looks.</summary>
    public partial interface IStyle
    {
        StyleLength left { get; set; }
        StyleLength top { get; set; }
        StyleLength width { get; set; }
        StyleLength height { get; set; }
        StyleLength marginLeft { get; set; }
        StyleEnum<Position> position { get; set; }
        StyleEnum<FlexDirection> flexDirection { get; set; }
        StyleColor backgroundColor { get; set; }
        StyleBackground backgroundImage { get; set; }
        StyleBackgroundRepeat backgroundRepeat { get; set; }
        StyleBackgroundSize backgroundSize { get; set; }
        StyleBackgroundPosition backgroundPositionX { get; set; }
        StyleBackgroundPosition backgroundPositionY { get; set; }
    }

    partial class InlineStyle
    {
        public StyleLength left { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength top { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength width { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength height { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength marginLeft { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleEnum<Position> position { get; set; } = new StyleEnum<Position> { keyword = StyleKeyword.Null };
        public StyleEnum<FlexDirection> flexDirection { get; set; } = new StyleEnum<FlexDirection> { keyword = StyleKeyword.Null };
        public StyleColor backgroundColor { get; set; } = new StyleColor { keyword = StyleKeyword.Null };
        public StyleBackground backgroundImage { get; set; }
        public StyleBackgroundRepeat backgroundRepeat { get; set; }
        public StyleBackgroundSize backgroundSize { get; set; }
        public StyleBackgroundPosition backgroundPositionX { get; set; }
        public StyleBackgroundPosition backgroundPositionY { get; set; }
    }
}
