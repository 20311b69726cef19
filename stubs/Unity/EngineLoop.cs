// Stand-in for the Unity engine's player loop and coroutines (not Unity's code): the host (the example or a test)
// runs one frame at a time with EngineLoop.RunFrame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return GameObject.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return Behaviours().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        public static void RunFrame()
        {
            Time.BeginFrame();
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                if (behaviour.Message("Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per frame here, where Unity runs it zero or more times
            // a frame on a fixed timestep.
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started)) behaviour.Message("FixedUpdate");
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started)) behaviour.Message("Update");
            foreach (MonoBehaviour behaviour in Running())
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToList())
                {
                    if (!coroutine.done && coroutine.Ready()) coroutine.Step();
                }
                behaviour.coroutines.RemoveAll(c => c.done);
            }
            foreach (Video.VideoPlayer player in Object.FindObjectsOfType<Video.VideoPlayer>().Where(p => p.enabled)) player.Tick();
            Object.DestroyDue();
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour behaviour in Behaviours()) behaviour.Message("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in Behaviours()) behaviour.Message("OnApplicationQuit");
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitingFor;
        private float waitUntil;
        private int steppedFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine) { routines.Push(routine); }

        // Resumed once a frame, never in the frame it last ran in.
        internal bool Ready()
        {
            if (steppedFrame == Time.frameCount) return false;
            // WaitForSeconds is measured on the real clock here, where Unity's counts scaled game
            // time.
            if (waitingFor is WaitForSeconds) return Time.realtimeSinceStartup >= waitUntil;
            if (waitingFor is Coroutine other) return other.done;
            return true;
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = routines.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    routines.Pop();
                    if (routines.Count == 0)
                    {
                        done = true;
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is WaitForSeconds wait) waitUntil = Time.realtimeSinceStartup + wait.seconds;
                return;
            }
        }
    }
}
