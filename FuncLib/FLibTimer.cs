/*
 * Keeps named System.Threading timers in a dictionary keyed by upper-cased name, so lookups ignore
 * case. Each FLibTimer carries a callback, a state object and a cancel flag. Add creates the Timer
 * with the FLibTimer itself as callback state, so the callback receives the FLibTimer and can poll
 * its Canceler. Cancelling only sets that flag; the Timer keeps firing and stays registered. Every
 * FLibTimers method catches its own errors, logs them through the provider and then does nothing
 * or returns false or null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace FuncLib
{
    public class FLibTimers
    {
        /// <summary>
        /// Keys are upper-cased names, matching the ToUpper applied by Exists, Get, Add and Change.
        /// </summary>
        private readonly Dictionary<string, FLibTimer> m_TimerObjectDictionary;
        private readonly FLibProvider m_flibProvider;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibTimers(FLibProvider flibProvider)
        {
            m_flibProvider = flibProvider;
            m_TimerObjectDictionary = new Dictionary<string, FLibTimer>();
        }

        /// <summary>
        /// Returns the live dictionary, so entries changed through it are seen by every other
        /// method.
        /// </summary>
        public Dictionary<string, FLibTimer> TimerObjectDictionary
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return m_TimerObjectDictionary;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(string timerName, ref FLibTimer fLibTimer, int dueTimeSeconds, int periodSeconds)
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                // Seconds become milliseconds, e.g. 5 gives 5000. -1 gives -1000, not
                // Timeout.Infinite, so the Timer constructor throws, the error is logged and
                // nothing is added. Values above about 2147483 seconds overflow. A period of 0
                // fires once.
                int dueTime = dueTimeSeconds * 1000;
                int period = periodSeconds * 1000;
                timerName = timerName.ToUpper();
                // A duplicate name is ignored without logging; the first timer stays, and the
                // passed fLibTimer gets no Timer.
                if (Exists(timerName)) return;
                // The state handed to the Timer is fLibTimer, not its State property.
                fLibTimer.Timer = new Timer(fLibTimer.TimerCallback, fLibTimer, dueTime, period);
                m_TimerObjectDictionary.Add(timerName, fLibTimer);
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Cancel(string timerName)
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                if (!Exists(timerName)) return;
                // Only the cancel flag is set; the entry remains, so Exists still returns true and
                // Change still works.
                Get(timerName).Canceler.Cancel();
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CancelAll()
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                foreach (var KeyValue in TimerObjectDictionary)
                {
                    // Flags every registered timer; the first exception stops the loop and is
                    // logged.
                    KeyValue.Value.Canceler.Cancel();
                }
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Change(string timerName, int dueTimeSeconds, int periodSeconds)
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                int dueTime = dueTimeSeconds * 1000;
                int period = periodSeconds * 1000;
                timerName = timerName.ToUpper();
                if (!Exists(timerName)) return false;
                // Returns Timer.Change's result; an unknown name gives false without touching any
                // timer.
                return Get(timerName).Timer.Change(dueTime, period);
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); return false; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibTimer Get(string timerName)
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                timerName = timerName.ToUpper();
                // Null for an unknown name, so callers such as Cancel check Exists first.
                if (!Exists(timerName)) return null; else return m_TimerObjectDictionary[timerName];
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); return null; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Exists(string timerName)
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                // ToUpper follows the current culture, so a name must be looked up under the same
                // culture it was added with. A null name throws here and is logged as false.
                timerName = timerName.ToUpper();
                return m_TimerObjectDictionary.ContainsKey(timerName);
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); return false; }
        }
    }

    /// <summary>
    /// Bundles what one timer needs; Timer stays null until FLibTimers.Add assigns it.
    /// </summary>
    public class FLibTimer
    {
        public TimerCallback TimerCallback { get; private set; }
        public object State { get; private set; }
        public FLibCanceler Canceler { get; private set; }
        public Timer Timer { get; set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibTimer(TimerCallback timerCallback, object state)
        {
            TimerCallback = timerCallback;
            State = state;
            Canceler = new FLibCanceler();
        }
    }

    public class FLibCanceler
    {
        private readonly object m_CancelLocker;
        /// <summary>
        /// Read and written only under m_CancelLocker. Once true it is never cleared, because this
        /// class has no reset.
        /// </summary>
        private bool m_CancelRequest;

        public bool IsCancellationRequested
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                lock (m_CancelLocker)
                {
                    return m_CancelRequest;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            lock (m_CancelLocker)
            {
                m_CancelRequest = true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ThrowIfCancellationRequested()
        {
            // Lets a callback stop midway by throwing OperationCanceledException after Cancel has
            // been called.
            if (IsCancellationRequested) throw new System.OperationCanceledException();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibCanceler()
        {
            m_CancelLocker = new object();
        }
    }
}
