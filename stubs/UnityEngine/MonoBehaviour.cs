// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions, written for this project.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A game object that is not active gives null here with nothing logged, while Unity
            // logs an error for it.
            if (!gameObject.activeInHierarchy || gameObject.asset)
                return null;
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.routine == routine)
                    c.done = true;
        }

        public void Invoke(string method, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = method, at = Time.now + time });
        }

        public void CancelInvoke(string method)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == method);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; protected set; }
    }
}
