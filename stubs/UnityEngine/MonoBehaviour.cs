// Stand-in for the Unity engine: behaviours, coroutines and the engine's own frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            StandInEngine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }

        /// <summary>
        /// Stops only the coroutine that runs this same enumerator.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in StandInEngine.coroutines)
                if (c.owner == this && c.routine == routine) c.stopped = true;
        }

        /// <summary>
        /// Stops the coroutines started by this method name; none are started by name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in StandInEngine.coroutines)
                if (c.owner == this) c.stopped = true;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool stopped;
        private readonly Stack<IEnumerator> running = new Stack<IEnumerator>();
        private int frame;
        private float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            running.Push(routine);
        }

        internal bool waitIsOver
        {
            get { return frame < StandInEngine.frameCount && StandInEngine.time >= until; }
        }

        /// <summary>
        /// Runs up to the next yield; a yielded enumerator runs inside this coroutine.
        /// </summary>
        internal void Step()
        {
            while (!stopped)
            {
                IEnumerator top = running.Peek();
                if (!top.MoveNext())
                {
                    running.Pop();
                    stopped = running.Count == 0;
                    continue;
                }

                IEnumerator nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    running.Push(nested);
                    continue;
                }

                WaitForSeconds wait = top.Current as WaitForSeconds;
                frame = StandInEngine.frameCount;
                until = StandInEngine.time + (wait != null ? wait.seconds : 0f);
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// The engine's own part, which the stand-in plays in place of the Unity engine.
    /// </summary>
    public static class StandInEngine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static float time;

        /// <summary>
        /// One frame: Start once for new behaviours, Update for all, then each coroutine whose wait is
        /// over goes on.
        /// </summary>
        public static void PlayFrame(float seconds)
        {
            Time.deltaTime = seconds;
            time += seconds;
            frameCount++;

            List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started || !behaviour) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour) Call(behaviour, "Update");
            }

            coroutines.RemoveAll(c => c.stopped || !c.owner);
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.stopped && coroutine.owner && coroutine.waitIsOver) coroutine.Step();
            }
        }

        /// <summary>
        /// Destroys every object, as loading a new scene does.
        /// </summary>
        public static void ClearScene()
        {
            foreach (GameObject gameObject in objects.ToList())
                Object.Destroy(gameObject);
            coroutines.Clear();
        }

        /// <summary>
        /// Calls a method by name, private ones too, as the engine calls Awake, Start and Update.
        /// </summary>
        internal static void Call(object target, string method)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }
}
