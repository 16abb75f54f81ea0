// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds and kin, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines are held in a shared Running list. Each Coroutine keeps a stack of enumerators,
    /// so a yielded IEnumerator runs inside the current one, and it records what it last yielded.
    /// RunFrame resumes it once a later frame comes and that wait is over: a time, a custom
    /// instruction, another coroutine or an async operation. A coroutine stops when its routine
    /// ends or throws, or when its owner is destroyed or inactive.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; internal set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        // Call on the main thread (e.g. inside Player.Post) when the operation ends.
        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            Action<AsyncOperation> c = _completed;
            _completed = null;
            c?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        private enum Wait { Frame, Time, Custom, Routine, Async }

        internal readonly MonoBehaviour Owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private Wait _wait;
        private object _on;
        private double _until;
        private int _frame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            Owner = owner;
            _stack.Push(root);
        }

        internal void Stop()
        {
            Done = true;
            Running.Remove(this);
        }

        // Runs the routine until it yields something that is not yet ready.
        internal void Step()
        {
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (Done)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                if (!Yield(top.Current))
                {
                    return;
                }
            }
        }

        // Records what the routine waits for; true when it may go on at once.
        private bool Yield(object y)
        {
            _on = y;
            _frame = Time.frameCount;
            switch (y)
            {
                case WaitForSeconds w:
                    _wait = Wait.Time;
                    _until = Time.timeAsDouble + w.Seconds - 1e-9;
                    return false;
                case CustomYieldInstruction c:
                    _wait = Wait.Custom;
                    return !c.keepWaiting;
                case Coroutine co:
                    _wait = Wait.Routine;
                    return co.Done;
                case AsyncOperation op:
                    _wait = Wait.Async;
                    return op.isDone;
                case IEnumerator e:
                    _stack.Push(e);
                    return true;
                default:
                    _wait = Wait.Frame;
                    return false;
            }
        }

        private bool Ready()
        {
            if (Time.frameCount <= _frame)
            {
                return false;
            }
            switch (_wait)
            {
                case Wait.Time:
                    return Time.timeAsDouble >= _until;
                case Wait.Custom:
                    return !((CustomYieldInstruction)_on).keepWaiting;
                case Wait.Routine:
                    return ((Coroutine)_on).Done;
                case Wait.Async:
                    return ((AsyncOperation)_on).isDone;
                default:
                    return true;
            }
        }

        // One pass of the frame's coroutine phase.
        internal static void RunFrame()
        {
            foreach (Coroutine co in Running.ToArray())
            {
                if (co.Done)
                {
                    continue;
                }
                if (co.Owner == null || !co.Owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.Ready())
                {
                    co.Step();
                }
            }
        }
    }
}
