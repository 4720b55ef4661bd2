// Stand-in for the Unity engine's coroutine types (not the real engine): UnityEngine.Coroutine (a
// running routine, which another routine can wait for), WaitForSeconds (scaled simulated seconds) and
// AsyncOperation (a load that completes in a later frame, held back while allowSceneActivation is false).
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;

        internal readonly IEnumerator routine;

        internal object waitingOn;

        internal int resumeFrame;

        internal float resumeTime;

        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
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
        private readonly Action activation;

        private bool allowActivation = true;

        internal AsyncOperation(Action activation)
        {
            this.activation = activation;
            if (activation == null)
            {
                isDone = true;
            }
            else
            {
                Engine.AddOperation(this);
            }
        }

        /// <summary>While false the operation stays unfinished; it completes in a frame after it turns true.</summary>
        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }

        internal bool isDone { get; private set; }

        /// <summary>Called by Engine once a frame; true once done.</summary>
        internal bool TryComplete()
        {
            if (isDone)
            {
                return true;
            }
            if (!allowActivation)
            {
                return false;
            }
            isDone = true;
            activation();
            return true;
        }
    }
}
