// The host's part for the builder: loads the scene, runs the frame loop and reads typed input lines:
//   show                      prints the visible UI as an indented tree (with the name of an element's icon)
//   click <name or text>      clicks the visible element with that name, else that text, icon, field value or type
//   type <name> <text>        sets the value of the visible field with that name (or label text, value
//                             or type): the longest one that begins the line's argument
//   mouse <x> <y> [click|down|up]   moves the mouse over the world (pixels, origin bottom left), then clicks, presses or releases its left button
//   wait <seconds>            runs the frame loop for that long on its own clock
//   press <x> <y> [right] [ctrl]   presses a mouse button at a point of the panel
//   move <x> <y>              moves the pointer there
//   release <x> <y> [right]   releases the mouse button there
//   wheel <x> <y> <delta>     turns the wheel there (a positive delta scrolls down)
//   key <KeyCode>             presses a key: on the focused element and for the input actions (F12)
//   where <name or text>      prints the panel rectangle of the visible element that click finds
//   ... @<n>                  (click, type, where) takes the n-th matching element in show's order
//   quit                      ends the program (so do the end of the input and Application.Quit)
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.Player
{
    public static class Program
    {
        public static int Main()
        {
            // The builder finds the programs it ships (HttpServer/) beside itself.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            bool quit = false;
            Application.quitting += () => quit = true;
            Scene.Load();
            FrameLoop.Step();
            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                string[] parts = line.Split(' ', 2);
                string argument = parts.Length > 1 ? parts[1] : "";
                int at = argument.LastIndexOf(" @"), pick = 0;
                if (at >= 0 && int.TryParse(argument.Substring(at + 2), out pick))
                    argument = argument.Substring(0, at);
                try
                {
                    switch (parts[0])
                    {
                        case "quit":
                            Application.Quit();
                            return 0;
                        case "show":
                            Console.Write(Show(UIDocument.PanelRoot, 0));
                            break;
                        case "click":
                            Click(argument, pick);
                            break;
                        case "type":
                            Type(argument, pick);
                            break;
                        case "press":
                        case "move":
                        case "release":
                        case "wheel":
                        case "key":
                        case "where":
                            Pointer(parts[0], argument.Split(' ', StringSplitOptions.RemoveEmptyEntries), pick);
                            break;
                        case "mouse":
                            Mouse(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                            break;
                        case "wait":
                            FrameLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                            break;
                        default:
                            Console.WriteLine("? unknown input: " + line);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // As the engine does with an exception thrown by an input's callback.
                    Debug.LogException(exception);
                }
                FrameLoop.Step();
            }
            // The end of the input quits as the quit line does.
            if (!quit)
                Application.Quit();
            return 0;
        }

        static bool IsShown(VisualElement element) => element.style.display.value != DisplayStyle.None;

        static System.Collections.Generic.IEnumerable<VisualElement> Visible(VisualElement element)
        {
            if (!IsShown(element))
                yield break;
            yield return element;
            foreach (VisualElement child in element.Children())
            {
                foreach (VisualElement visible in Visible(child))
                    yield return visible;
            }
        }

        static string Show(VisualElement element, int depth)
        {
            if (!IsShown(element))
                return "";
            var text = new StringBuilder();
            text.Append(' ', depth * 2).Append(element.GetType().Name);
            if (!string.IsNullOrEmpty(element.name))
                text.Append(" #").Append(element.name);
            foreach (string className in element.GetClasses())
                text.Append(" .").Append(className);
            object value = Value(element);
            if (element is TextElement textElement && !string.IsNullOrEmpty(textElement.text))
                text.Append(" \"").Append(textElement.text).Append('"');
            if (value != null)
                text.Append(" = ").Append(value);
            Texture2D image = Image(element);
            if (image != null)
                text.Append(" [image ").Append(string.IsNullOrEmpty(image.name) ? "" : image.name + " ").Append(image.width).Append('x').Append(image.height).Append(']');
            // The colours an element has of its own: a background, a text colour other than its parent's.
            if (element.resolvedStyle.backgroundColor.a > 0f)
                text.Append(" [background ").Append(element.resolvedStyle.backgroundColor).Append(']');
            if (!element.resolvedStyle.color.Equals(element.parent?.resolvedStyle.color ?? Color.black))
                text.Append(" [color ").Append(element.resolvedStyle.color).Append(']');
            text.AppendLine();
            foreach (VisualElement child in element.Children())
                text.Append(Show(child, depth + 1));
            return text.ToString();
        }

        static object Value(VisualElement element) => element.GetType().GetProperty("value")?.GetValue(element);

        /// <summary>The element's background: an icon is a texture (or a sprite's) named after the icon.</summary>
        static Texture2D Image(VisualElement element) =>
            element.style.backgroundImage.value.texture ?? element.style.backgroundImage.value.sprite?.texture;

        /// <summary>
        /// The last shown element with the name, else the text, else the icon, else the field value, else
        /// the type; with pick > 0 the pick-th element that has any of them, in show's order.
        /// </summary>
        static VisualElement Find(string key, int pick = 0)
        {
            Func<VisualElement, bool>[] matches = { e => e.name == key, e => e is TextElement t && t.text == key,
                e => Image(e)?.name == key, e => Convert.ToString(Value(e), CultureInfo.InvariantCulture) == key, e => e.GetType().Name == key };
            if (pick > 0)
                return Visible(UIDocument.PanelRoot).Where(e => matches.Any(m => m(e))).ElementAtOrDefault(pick - 1);
            return matches.Select(m => Visible(UIDocument.PanelRoot).LastOrDefault(m)).FirstOrDefault(e => e != null);
        }

        static void Click(string nameOrText, int pick)
        {
            VisualElement element = Find(nameOrText, pick);
            if (element == null)
                Console.WriteLine("? nothing to click: " + nameOrText);
            else
                element.SendEvent(new ClickEvent());
        }

        /// <summary>The pointer, wheel and key lines, sent through the panel as the host's input.</summary>
        static void Pointer(string verb, string[] words, int pick)
        {
            float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
            MouseButton button = words.Contains("right") ? MouseButton.RightMouse : MouseButton.LeftMouse;
            EventModifiers modifiers = words.Contains("ctrl") ? EventModifiers.Control : EventModifiers.None;
            switch (verb)
            {
                case "press":
                    Panel.PointerDown(new Vector2(Number(0), Number(1)), button, modifiers);
                    break;
                case "move":
                    Panel.PointerMove(new Vector2(Number(0), Number(1)), modifiers);
                    break;
                case "release":
                    Panel.PointerUp(new Vector2(Number(0), Number(1)), button, modifiers);
                    break;
                case "wheel":
                    Panel.Wheel(new Vector2(Number(0), Number(1)), Number(2));
                    break;
                case "key":
                    UnityEngine.InputSystem.InputAction.PressKey(words[0]);
                    Panel.KeyDown(Enum.Parse<KeyCode>(words[0]));
                    break;
                case "where":
                    VisualElement element = Find(string.Join(' ', words), pick);
                    Console.WriteLine(element == null ? "? nothing named: " + string.Join(' ', words) : element.worldBound.ToString());
                    break;
            }
        }

        /// <summary>The mouse over the world: a click is the button going down one frame and up the next.</summary>
        static void Mouse(string[] words)
        {
            Input.SetMousePosition(new Vector3(float.Parse(words[0], CultureInfo.InvariantCulture), float.Parse(words[1], CultureInfo.InvariantCulture), 0f));
            string action = words.Length > 2 ? words[2] : "";
            if (action == "click" || action == "down")
                Input.SetMouseButton(0, true);
            if (action == "click")
                FrameLoop.Step();
            if (action == "click" || action == "up")
                Input.SetMouseButton(0, false);
        }

        static void Type(string argument, int pick)
        {
            // The field's key is the longest name, text, field value or type shown that begins the argument.
            string name = Visible(UIDocument.PanelRoot).SelectMany(e => new[] { e.name, (e as TextElement)?.text, Convert.ToString(Value(e), CultureInfo.InvariantCulture), e.GetType().Name })
                .Where(k => !string.IsNullOrEmpty(k) && (argument == k || argument.StartsWith(k + " "))).OrderBy(k => k.Length).LastOrDefault()
                ?? argument.Split(' ')[0];
            string text = argument.Length > name.Length ? argument.Substring(name.Length + 1) : "";
            VisualElement element = Find(name, pick);
            // A field is also found by its label's text.
            while (element != null && element.GetType().GetProperty("value") == null)
                element = element.parent;
            var property = element?.GetType().GetProperty("value");
            if (property == null)
                Console.WriteLine("? no field: " + name);
            else
                property.SetValue(element, Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture));
        }
    }
}
