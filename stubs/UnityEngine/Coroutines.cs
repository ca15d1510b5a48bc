// Stand-in for UnityEngine's coroutine types (the engine is not on this machine): Coroutine,
// WaitForSeconds, WaitForEndOfFrame and AsyncOperation.
// StandIn.Coroutines steps them on the simulated frames.
namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal StandIn.CoroutineState state;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        internal bool m_isDone;
        public bool isDone { get { if (!m_isDone) Poll(); return m_isDone; } }

        internal virtual void Poll() { }
    }
}
