/*
 * Runs plugin tasks either once or repeatedly on a System.Threading.Timer. Run resolves hardware
 * access and assigns the task's parameter properties. It then executes one-shot tasks at once and
 * clears their [Parameter] properties, or queues tasks marked CyclicAttribute in a list that is
 * processed every timerPeriod ms. Each tick runs a snapshot of that list under sync100ms, dropping
 * tasks that return false, throw, or are online while hardware access is denied. The timer is
 * disposed only through Stop, once the list is empty. The topology comes from the constructor or,
 * failing that, from the owning HWHelper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using torneTec.HostCoreServer.AssemblyLoad;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;
using torneTec.HostCoreServer.HWSystem.Log;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class CyclicTaskExecutor
    {
        private readonly HWHelper hwSystem;
        /// <summary>
        /// Used in Change(0, timerPeriod): the first tick comes at once, then one every 200 ms.
        /// </summary>
        readonly int timerPeriod = 200;
        private Timer timer1000ms;
        private Timer timer100ms;
        private Topology topology;
        /// <summary>
        /// Guards tasks100ms and timer100ms. Ticks, Run, Stop and queueing all take it, so a tick
        /// never overlaps a change to the list, and overlapping timer callbacks run one after
        /// another.
        /// </summary>
        private readonly object sync100ms = new object();
        List<ITask> tasks1000ms = new List<ITask>();
        List<ITask> tasks100ms = new List<ITask>();
        readonly ILogger logger = LoggerFactory.GetLogger(typeof(CyclicTaskExecutor));

        internal CyclicTaskExecutor(HWHelper hwSystem)
        {
            this.hwSystem = hwSystem;
        }

        internal CyclicTaskExecutor(Topology topology)
        {
            this.topology = topology;
        }

        internal void Execute(ITask t, IDictionary<string, object> parameters)
        {
            Run(t, parameters);
        }

        /// <summary>
        /// Static so GeneralConfigBlock can clear task parameters without an executor instance.
        /// </summary>
        internal static void PostRun(ITask t)
        {
            SetNull(t);
        }

        /// <summary>
        /// The DefaultHardwareAccess placeholder is removed first so PropertySetter never assigns
        /// it. The return value is whatever PropertySetter.Set reports.
        /// </summary>
        internal static bool PreExecute(ITask t, IDictionary<string, object> parameters)
        {
            RemoveDefaultHardwareAccess(parameters);
            return PropertySetter.Set(t, parameters);
        }

        /// <summary>
        /// Matches on the task's type attributes, with inheritance included. For example, passing
        /// typeof(OnlineAttribute) removes every queued online task.
        /// </summary>
        internal void Stop(Type type)
        {
            lock (this.sync100ms)
            {
                // Iterating a copy lets matching tasks be removed from the real list inside the
                // loop.
                ITask[] copy = tasks100ms.ToArray();

                foreach (ITask task in copy)
                {
                    if (task.GetType().IsDefined(type, true))
                    {
                        tasks100ms.Remove(task);
                    }
                }

                Dispose100msTimerIfNoTaskNeedsExecution();
            }
        }

        private void Dispose100msTimerIfNoTaskNeedsExecution()
        {
            // Setting the field to null lets Queue100msTask create a new timer when a task is
            // queued later.
            if (this.tasks100ms.Count == 0 & this.timer100ms != null)
            {
                this.logger.Debug("Disposing timer");
                this.timer100ms.Dispose();
                this.timer100ms = null;
            }
        }

        internal void Stop(string taskname)
        {
            lock (this.sync100ms)
            {
                ITask[] copy = tasks100ms.ToArray();

                foreach (ITask task in copy)
                {
                    if (task.FullName == taskname)
                    {
                        tasks100ms.Remove(task);
                    }
                }

                Dispose100msTimerIfNoTaskNeedsExecution();
            }
        }

        /// <summary>
        /// Returns false when no topology can be resolved, so tasks are not blocked in that case.
        /// </summary>
        private bool HardwareAccessDenied
        {
            get
            {
                bool ret = false;
                if (this.Topology != null)
                {
                    ret = Topology.HardwareAccess.HardwareAccessDenied;
                }

                return ret;
            }
        }

        /// <summary>
        /// A topology given to the constructor wins. Otherwise it is read from the helper on every
        /// call, so a topology loaded after construction is picked up.
        /// </summary>
        private Topology Topology
        {
            get
            {
                if (this.topology != null)
                {
                    return this.topology;
                }
                else if (this.hwSystem != null)
                {
                    return this.hwSystem.RealTopology;
                }
                else
                {
                    return null;
                }
            }
        }

        private void Execute100msTasks(object o)
        {
            lock (this.sync100ms)
            {
                ITask[] copy = tasks100ms.ToArray();

                for (int i = 0; i < copy.Length; i++)
                {
                    try
                    {
                        ITask task = copy[i];

                        // Access is checked on every tick. An online task queued while access was
                        // allowed is dropped on the first tick after access becomes denied.
                        if (IsOnlineTask(task) && this.HardwareAccessDenied)
                        {
                            tasks100ms.Remove(copy[i]);
                            PostRun(copy[i]);
                        }
                        else
                        {
                            // Returning false ends a cyclic task. For example, a task that returns
                            // true three times and then false runs on four ticks and is then
                            // removed.
                            if (task.Execute() == false)
                            {
                                tasks100ms.Remove(copy[i]);
                                PostRun(copy[i]);
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        // The failing task is removed and the loop continues, so other tasks in
                        // the same tick still run.
                        this.logger.Error("Error while executing task " + copy[i].FullName, ex);
                        tasks100ms.Remove(copy[i]);
                        PostRun(copy[i]);
                    }
                }
            }
        }

        private bool IsCyclicTask(ITask task)
        {
            return task.GetType().IsDefined(typeof(CyclicAttribute), true);
        }

        internal static bool IsOnlineTask(ITask task)
        {
            return task.GetType().IsDefined(typeof(OnlineAttribute), true);
        }

        /// <summary>
        /// Hardware access from the topology is added only when the caller supplied none.
        /// PreExecute then strips it again if it is the default placeholder.
        /// </summary>
        private bool PreRun(ITask t, IDictionary<string, object> parameters)
        {
            object obj;
            if (parameters.TryGetValue("HardwareAccess", out obj) == false)
            {
                if (this.Topology != null)
                {
                    obj = this.Topology.HardwareAccess;
                    parameters.Add("HardwareAccess", obj);
                }
            }

            RemoveDefaultHardwareAccess(parameters);

            return PreExecute(t, parameters);
        }

        private static void RemoveDefaultHardwareAccess(IDictionary<string, object> parameters)
        {
            object obj;
            if (parameters.TryGetValue("HardwareAccess", out obj))
            {
                // Reference comparison with the shared placeholder instance, because == on object
                // does not call Equals.
                if (obj == DefaultHardwareAccess.Instance)
                {
                    parameters.Remove("HardwareAccess");
                }
            }
        }

        private void Queue100msTask(ITask task)
        {
            lock (sync100ms)
            {
                // The same task object is queued only once, so a second Run of a queued task just
                // sets its parameters again.
                if (tasks100ms.Contains(task))
                {
                    return;
                }
            }

            try
            {
                lock (this.sync100ms)
                {
                    if (this.timer100ms == null)
                    {
                        // A Timer built from only a callback has no due time, so it stays idle
                        // until Change is called.
                        this.timer100ms = new Timer(Execute100msTasks);
                        timer100ms.Change(0, 0);
                    }
                    else
                    {
                        this.timer100ms.Change(0, 0);
                    }

                    this.tasks100ms.Add(task);
                }
            }
            finally
            {
                // Restarts the schedule after each enqueue, so the newly added task's first tick
                // comes immediately.
                this.timer100ms.Change(0, timerPeriod);
            }
        }

        private void Run(ITask t, IDictionary<string, object> parameters)
        {
            if (t == null)
            {
                return;
            }

            if (this.HardwareAccessDenied)
            {
                if (IsOnlineTask(t))
                {
                    return;
                }
            }

            // Queue100msTask takes sync100ms again, and Monitor locks are re-entrant, so this does
            // not block. One-shot tasks therefore run serialized with ticks.
            lock (sync100ms)
            {
                // If parameters cannot be set, the task is neither queued nor executed, and
                // PostRun is not called.
                if (PreRun(t, parameters) == false)
                {
                    return;
                }

                // Cyclic tasks keep their parameters set until a tick removes them.
                if (IsCyclicTask(t))
                {
                    Queue100msTask(t);
                }
                else
                {
                    try
                    {

                        t.Execute();
                    }
                    finally
                    {
                        PostRun(t);
                    }
                }
            }
        }

        private static void SetNull(ITask task)
        {
            // GetProperties without flags returns only public instance properties, so only those
            // marked ParameterAttribute are cleared.
            PropertyInfo[] publicProps = task.GetType().GetProperties();

            foreach (PropertyInfo prop in publicProps)
            {
                if (prop.IsDefined(typeof(ParameterAttribute), true))
                {
                    try
                    {
                        // Properties that cannot take null, such as read-only ones, throw here and
                        // are skipped.
                        prop.SetValue(task, null, null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
