// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the inline style
// properties the builder sets; they are kept, not drawn. A position or size never set holds the
// keyword Null.
namespace UnityEngine.UIElements
{
    public partial interface IStyle
    {
        StyleLength width { get; set; }
        StyleLength height { get; set; }
        StyleLength minHeight { get; set; }
        StyleLength maxHeight { get; set; }
        StyleFloat flexGrow { get; set; }
        StyleFloat flexShrink { get; set; }
        StyleEnum<FlexDirection> flexDirection { get; set; }
        StyleEnum<Wrap> flexWrap { get; set; }
        StyleEnum<Justify> justifyContent { get; set; }
        StyleEnum<Position> position { get; set; }
        StyleLength left { get; set; }
        StyleLength top { get; set; }
        StyleLength right { get; set; }
        StyleLength bottom { get; set; }
        StyleLength marginLeft { get; set; }
        StyleLength marginRight { get; set; }
        StyleLength marginTop { get; set; }
        StyleLength marginBottom { get; set; }
        StyleLength paddingTop { get; set; }
        StyleLength paddingBottom { get; set; }
        StyleColor backgroundColor { get; set; }
        StyleBackground backgroundImage { get; set; }
        StyleLength borderBottomRightRadius { get; set; }
        StyleTranslate translate { get; set; }
    }

    partial class InlineStyle
    {
        public StyleLength width { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength height { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        /// <summary>
        /// Left at the struct default, so this and each later property without an initializer reads
        /// keyword Undefined with value 0 when never set in this stub, unlike Unity, where an
        /// inline style property that was never set reads keyword Null.
        /// </summary>
        public StyleLength minHeight { get; set; }
        public StyleLength maxHeight { get; set; }
        public StyleFloat flexGrow { get; set; }
        public StyleFloat flexShrink { get; set; }
        public StyleEnum<FlexDirection> flexDirection { get; set; } = new StyleEnum<FlexDirection> { keyword = StyleKeyword.Null };
        public StyleEnum<Wrap> flexWrap { get; set; }
        public StyleEnum<Justify> justifyContent { get; set; }
        public StyleEnum<Position> position { get; set; } = new StyleEnum<Position> { keyword = StyleKeyword.Null };
        public StyleLength left { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength top { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength right { get; set; }
        public StyleLength bottom { get; set; }
        public StyleLength marginLeft { get; set; } = new StyleLength { keyword = StyleKeyword.Null };
        public StyleLength marginRight { get; set; }
        public StyleLength marginTop { get; set; }
        public StyleLength marginBottom { get; set; }
        public StyleLength paddingTop { get; set; }
        public StyleLength paddingBottom { get; set; }
        public StyleColor backgroundColor { get; set; } = new StyleColor { keyword = StyleKeyword.Null };
        public StyleBackground backgroundImage { get; set; }
        public StyleLength borderBottomRightRadius { get; set; }
        public StyleTranslate translate { get; set; }
    }
}
