// Stand-in for the Unity engine, not the engine itself: objects, components, behaviours and
// coroutines, as far as the scripts in src/ and the host (src/Program.cs) call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;

        public string name { get; set; }
        public int GetInstanceID() => id;
    }

    public class GameObject : Object
    {
        List<Component> components = new List<Component>();

        public Transform transform { get; }

        /// <summary>
        /// A UI object asks for a RectTransform in components; any other has a plain Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? AddComponent<RectTransform>() : AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Calls the script's own Start or Update, which may be private, where it has one.
        /// </summary>
        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// Runs the routine at once up to its first yield; the engine resumes it from then on.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Next();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.RemoveAll(coroutine => coroutine.routine == routine);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        int yieldFrame;
        double resumeTime;

        internal void Next()
        {
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            yieldFrame = Engine.frame;
            if (routine.Current is WaitForSeconds wait)
                resumeTime = Engine.time + wait.seconds;
        }

        /// <summary>
        /// Never in the frame of its last yield, nor once stopped or destroyed.
        /// </summary>
        internal void Resume()
        {
            if (yieldFrame == Engine.frame || !Engine.coroutines.Contains(this))
                return;
            if (routine.Current is WaitForSeconds && Engine.time < resumeTime)
                return;
            if (routine.Current is WaitWhile wait && wait.predicate())
                return;
            Next();
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitWhile
    {
        internal Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
