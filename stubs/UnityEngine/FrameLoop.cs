// Stand-in for the Unity engine's player loop (host program, not rebuilt): Start, Update and
// coroutines, run frame by frame on the loop's own clock, so that waits cost no real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed length of one frame of the loop.</summary>
        public const float FrameLength = 1f / 60f;

        /// <summary>
        /// Always one sixtieth of a second in this stub, unlike Unity, where deltaTime is the
        /// measured length of the last frame. Time likewise grows only by this amount on each Step,
        /// so a wait of 0.5 seconds passes after 30 Steps, however fast they run.
        /// </summary>
        public static float deltaTime => FrameLength;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        internal float m_Until = float.NaN;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
    }

    /// <summary>The host's loop: it sends Start and Update each frame and moves the coroutines on.</summary>
    public static class FrameLoop
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_ToDestroy = new List<Object>();

        /// <summary>Raised at the end of each frame, after the coroutines moved on.</summary>
        public static event Action FrameEnded;

        internal static void Register(GameObject gameObject) => s_GameObjects.Add(gameObject);
        internal static void Add(MonoBehaviour behaviour) => s_Behaviours.Add(behaviour);

        internal static IEnumerable<Component> ActiveComponents() =>
            s_GameObjects.Where(g => !g.m_Destroyed && g.activeInHierarchy).SelectMany(g => g.Components).Where(c => !c.m_Destroyed).ToList();

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var behaviour in s_Behaviours.ToList())
            {
                if (!behaviour.isActiveAndEnabled || behaviour.m_Started)
                    continue;
                behaviour.m_Started = true;
                behaviour.SendMessage("Start");
            }
            foreach (var behaviour in s_Behaviours.ToList())
            {
                if (behaviour.isActiveAndEnabled && behaviour.m_Started)
                    behaviour.SendMessage("Update");
            }
            foreach (var coroutine in s_Coroutines.ToList())
            {
                // A coroutine whose behaviour is disabled, or whose game object is inactive, only
                // pauses here and goes on once it is active and enabled again. Unity keeps running
                // the coroutines of a disabled behaviour and stops those of a deactivated game
                // object.
                if (!coroutine.m_Done && coroutine.m_Owner.isActiveAndEnabled && IsReady(coroutine.m_Waiting))
                    MoveOn(coroutine);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (var obj in s_ToDestroy.ToList())
                DestroyNow(obj);
            s_ToDestroy.Clear();
            UIElements.Panel.Repaint();
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames until the given time on the loop's clock has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            do
                Step();
            while (Time.time < end);
        }

        /// <summary>Sends OnApplicationQuit to the behaviours, as the engine does when the application quits.</summary>
        internal static void Quit()
        {
            foreach (var behaviour in s_Behaviours.ToList())
                behaviour.SendMessage("OnApplicationQuit");
        }

        /// <summary>
        /// Starts the routine even when the owner's game object is inactive, unlike Unity, which
        /// refuses with an error.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            MoveOn(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
                coroutine.m_Done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in s_Coroutines.Where(c => c.m_Owner == owner))
                coroutine.m_Done = true;
        }

        static bool IsReady(object waiting)
        {
            switch (waiting)
            {
                case WaitForSeconds wait:
                    return Time.time >= wait.m_Until;
                case WaitUntil until:
                    return until.m_Predicate();
                case Coroutine other:
                    return other.m_Done;
                default:
                    return true;
            }
        }

        /// <summary>Runs the routine up to its next wait that is not met yet.</summary>
        static void MoveOn(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                IEnumerator routine = coroutine.m_Stack.Peek();
                if (!routine.MoveNext())
                {
                    coroutine.m_Stack.Pop();
                    coroutine.m_Waiting = null;
                    if (coroutine.m_Stack.Count == 0)
                        coroutine.m_Done = true;
                    continue;
                }
                object current = routine.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                    wait.m_Until = Time.time + wait.m_Seconds;
                coroutine.m_Waiting = current;
                if (current is WaitUntil || current is Coroutine)
                {
                    if (IsReady(current))
                        continue;
                }
                return;
            }
        }

        internal static void Destroy(Object obj) => s_ToDestroy.Add(obj);

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.Children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var component in gameObject.Components.ToList())
                    DestroyNow(component);
                gameObject.transform.parent = null;
                s_GameObjects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.Disable();
                    if (behaviour.m_Awoken)
                        behaviour.SendMessage("OnDestroy");
                    StopCoroutines(behaviour);
                    s_Behaviours.Remove(behaviour);
                }
                if (!(component is Transform) || component.gameObject.m_Destroyed)
                    component.gameObject.RemoveComponent(component);
            }
            obj.m_Destroyed = true;
        }
    }
}
