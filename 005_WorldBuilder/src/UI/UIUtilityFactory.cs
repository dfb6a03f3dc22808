/*
 * Creates layout spacers and separators. A spacer either has a fixed size or grows to take the
 * free space, and a separator is an empty element whose look comes entirely from its USS class.
 */
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    public class UIUtilityFactory
    {
        private const string SEPERATOR_HORIZONTAL_STYLE_NAME = "seperator_horizontal";
        private const string SEPERATOR_VERTICAL_STYLE_NAME = "seperator_vertical";



        public VisualElement CreateSpaceHorizontal(VisualElement parent, float width = 0.0f)
        {
            VisualElement space = new VisualElement();
            space.name = "Space";

            // A width of 0 (the default) or any negative value produces a flexible spacer with
            // flexGrow 1. With width 8 the spacer is exactly 8 pixels wide and does not grow.
            if (width > 0.0f)
            {
                space.style.width = width;
                space.style.flexGrow = 0.0f;
            }
            else
            {
                space.style.flexGrow = 1.0f;
            }

            parent?.Add(space);
            return space;
        }

        public VisualElement CreateSpaceVertical(VisualElement parent, float height = 0.0f)
        {
            VisualElement space = new VisualElement();
            space.name = "Space";
            
            // Same rule as the horizontal spacer, applied to height: a value above 0 fixes the
            // height, and anything else makes the spacer flexible.
            if (height > 0.0f)
            {
                space.style.height = height;
                space.style.flexGrow = 0.0f;
            }
            else
            {
                space.style.flexGrow = 1.0f;
            }

            parent?.Add(space);
            return space;
        }

        public VisualElement CreateSeperatorHorizontal(VisualElement parent)
        {
            VisualElement seperator = new VisualElement();
            seperator.name = "Seperator";
            // The class name must match the selector in the stylesheet exactly, or the separator
            // has no visible look.
            seperator.AddToClassList(SEPERATOR_HORIZONTAL_STYLE_NAME);
            parent?.Add(seperator);
            return seperator;
        }

        public VisualElement CreateSeperatorVertical(VisualElement parent)
        {
            VisualElement seperator = new VisualElement();
            seperator.name = "Seperator";
            seperator.AddToClassList(SEPERATOR_VERTICAL_STYLE_NAME);
            parent?.Add(seperator);
            return seperator;
        }
    }
}
