// The host's part for the builder: loads the scene, runs the frame loop and reads typed input lines:
//   show                      prints the visible UI as an indented tree
//   click <name or text>      clicks the visible element with that name, else with that text
//   type <name> <text>        sets the value of the visible field with that name (or label text)
//   mouse <x> <y> [click|down|up]   moves the mouse over the world (pixels, origin bottom left), then clicks, presses or releases its left button
//   wait <seconds>            runs the frame loop for that long on its own clock
//   press <x> <y> [right] [ctrl]   presses a mouse button at a point of the panel
//   move <x> <y>              moves the pointer there
//   release <x> <y> [right]   releases the mouse button there
//   wheel <x> <y> <delta>     turns the wheel there (a positive delta scrolls down)
//   key <KeyCode>             presses a key: on the focused element and for the input actions (F12)
//   where <name or text>      prints the panel rectangle of the visible element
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
                            Click(argument);
                            break;
                        case "type":
                            string[] field = argument.Split(' ', 2);
                            Type(field[0], field.Length > 1 ? field[1] : "");
                            break;
                        case "press":
                        case "move":
                        case "release":
                        case "wheel":
                        case "key":
                        case "where":
                            Pointer(parts[0], argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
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
            object value = element.GetType().GetProperty("value")?.GetValue(element);
            if (element is TextElement textElement && !string.IsNullOrEmpty(textElement.text))
                text.Append(" \"").Append(textElement.text).Append('"');
            if (value != null)
                text.Append(" = ").Append(value);
            Texture2D image = element.style.backgroundImage.value.texture;
            if (image != null)
                text.Append(" [image ").Append(image.width).Append('x').Append(image.height).Append(']');
            text.AppendLine();
            foreach (VisualElement child in element.Children())
                text.Append(Show(child, depth + 1));
            return text.ToString();
        }

        static VisualElement Find(string nameOrText) =>
            Visible(UIDocument.PanelRoot).LastOrDefault(e => e.name == nameOrText)
            ?? Visible(UIDocument.PanelRoot).LastOrDefault(e => e is TextElement t && t.text == nameOrText);

        static void Click(string nameOrText)
        {
            VisualElement element = Find(nameOrText);
            if (element == null)
                Console.WriteLine("? nothing to click: " + nameOrText);
            else
                element.SendEvent(new ClickEvent());
        }

        /// <summary>The pointer, wheel and key lines, sent through the panel as the host's input.</summary>
        static void Pointer(string verb, string[] words)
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
                    VisualElement element = Find(string.Join(' ', words));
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

        static void Type(string name, string text)
        {
            VisualElement element = Find(name);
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
