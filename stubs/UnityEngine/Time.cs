// Stand-in for Unity's Time, coroutines and yield instructions: game time advances by the host's frame time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float frameDeltaTime;

        internal static float levelLoadTime;

        public static float time { get; private set; }

        public static float deltaTime => Engine.InFixedUpdate ? fixedDeltaTime : frameDeltaTime;

        public static float unscaledDeltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float timeSinceLevelLoad => time - levelLoadTime;

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            unscaledTime += frameTime;
            frameDeltaTime = frameTime * timeScale;
            time += frameDeltaTime;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float resumeTime = float.MinValue;
        private Coroutine waitingFor;
        private int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal IEnumerator Routine { get; }

        internal bool Done { get; private set; }

        internal void Stop()
        {
            Done = true;
            owner.coroutines.Remove(this);
        }

        internal void Step()
        {
            if (Done || lastFrame == Time.frameCount || Time.time < resumeTime || (waitingFor != null && !waitingFor.Done))
            {
                return;
            }
            lastFrame = Time.frameCount;
            waitingFor = null;
            while (!Done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (Done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        resumeTime = Time.time + wait.seconds;
                        return;
                    case Coroutine other:
                        if (other.Done)
                        {
                            continue;
                        }
                        waitingFor = other;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }
}
