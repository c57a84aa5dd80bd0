/*
 * Provides the plug-ins the tests run: a loader that hands out tasks by DS number, a shared log of
 * what the tasks did, and the tasks themselves. Objects with the Reserved number get a recording
 * task for each init, mounting and configuration step, plus the parameter, version compare,
 * events, cyclic and online tasks. Objects with the Failing number get configuration tasks that
 * throw, and any other number gets no tasks. Tasks append to TaskLog, which tests clear first and
 * then read or count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.AssemblyLoad;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Plugins;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    /// <summary>
    /// The tests' own plug-in loader. It gives tasks only to objects of the DS number (board type) that
    /// the tests reserve, so objects of other tests have none.
    /// </summary>
    [PluginLoader("RapidPro")]
    public class TestPluginLoader : IPluginLoader
    {
        /// <summary>
        /// DS number that marks objects as this loader's; the other tests use numbers such as 1234,
        /// 2621 or 0, so their objects run none of these tasks.
        /// </summary>
        public const uint Reserved = 4711;

        /// <summary>Objects of this DS number get configuration tasks that fail.</summary>
        public const uint Failing = 4712;

        /// <summary>
        /// Steps whose runs are logged as the step name and module type, for example Read.Mounting
        /// SC.
        /// </summary>
        private static readonly string[] Recorded =
        {
            "Init.SetVersion", "Init.Routing", "Read.Mounting", "Write.Mounting", "Read.Configuration", "Write.Configuration"
        };

        /// <summary>
        /// Makes new task instances on every call, so run counts and parameters are not shared
        /// between calls; a position with neither number gets an empty list.
        /// </summary>
        public ICollection<ITask> GetPlugin(ModulePosition position)
        {
            var tasks = new List<ITask>();
            if (position.DSNumber == Reserved)
            {
                tasks.AddRange(Recorded.Select(name => new RecordingTask(name, position.ModuleType)));
                tasks.AddRange(new ITask[] { new ParameterTask(), new VersionCompareTask(), new EventsTask(),
                    new CyclicTask("Test.Cyclic", 3), new CyclicTask("Test.Endless", int.MaxValue), new OnlineTask() });
            }
            if (position.DSNumber == Failing)
            {
                tasks.AddRange(new[] { "Init.Configuration", "Read.Configuration", "Write.Configuration" }.Select(name => new FailingTask(name)));
            }
            return tasks;
        }
    }

    /// <summary>What the tasks ran, in order.</summary>
    public static class TaskLog
    {
        /// <summary>
        /// Locked on every access, since cyclic tasks keep logging while a test polls the counts.
        /// </summary>
        private static readonly List<string> entries = new List<string>();

        public static string[] Entries
        {
            // Returns a copy, so callers can enumerate it while tasks keep adding.
            get { lock (entries) return entries.ToArray(); }
        }

        public static void Add(string entry)
        {
            lock (entries) entries.Add(entry);
        }

        public static void Clear()
        {
            lock (entries) entries.Clear();
        }

        /// <summary>
        /// Counts over a snapshot; for example, after three cyclic runs Count("Test.Cyclic")
        /// returns 3.
        /// </summary>
        public static int Count(string entry)
        {
            return Entries.Count(e => e == entry);
        }
    }

    public abstract class TestTask : ITask
    {
        /// <summary>
        /// Declares no dependencies on other tasks.
        /// </summary>
        public ICollection<string> DependsOn => new string[0];

        public abstract string FullName { get; }

        public abstract bool Execute();
    }

    public class RecordingTask : TestTask
    {
        private readonly string fullName;
        private readonly string moduleType;

        public RecordingTask(string fullName, string moduleType)
        {
            this.fullName = fullName;
            this.moduleType = moduleType;
        }

        public override string FullName => fullName;

        /// <summary>
        /// Logs the step with the module type it was made for, so the order across objects shows in
        /// the log.
        /// </summary>
        public override bool Execute()
        {
            TaskLog.Add(fullName + " " + moduleType);
            return false;
        }
    }

    public class FailingTask : TestTask
    {
        private readonly string fullName;

        public FailingTask(string fullName)
        {
            this.fullName = fullName;
        }

        public override string FullName => fullName;

        /// <summary>
        /// Throws on every run; the tests expect the failure traced for Init.Configuration and
        /// passed to the caller for the read and write steps.
        /// </summary>
        public override bool Execute()
        {
            throw new InvalidOperationException(fullName + " failed");
        }
    }

    public class ParameterTask : TestTask
    {
        /// <summary>
        /// Set by each Execute, so a test can inspect the instance that ran last.
        /// </summary>
        public static ParameterTask LastRun;

        public override string FullName => "Test.Parameter";

        /// <summary>
        /// Filled from the Value entry of the dictionary passed to Run; for example, 42 logs
        /// Test.Parameter 42.
        /// </summary>
        [Parameter("Value")]
        public object Value { get; set; }

        public override bool Execute()
        {
            LastRun = this;
            TaskLog.Add(FullName + " " + Value);
            return false;
        }
    }

    /// <summary>Marks its object's firmware as old, as a version compare plug-in does.</summary>
    public class VersionCompareTask : TestTask
    {
        public override string FullName => "Init.VersionCompare";

        /// <summary>
        /// Bound under the name HardwareObject and cast to the concrete class, whose SetOldFirmware
        /// makes UpdateRequired true in the access test.
        /// </summary>
        [Parameter("HardwareObject")]
        public IHardwareObject HardwareObject { get; set; }

        public override bool Execute()
        {
            ((HardwareObject)HardwareObject).SetOldFirmware();
            return false;
        }
    }

    public class EventsTask : TestTask, ITopologyDataEvents
    {
        /// <summary>
        /// Raised by Execute; the task test expects it to show once as the topology's
        /// TopologyModified.
        /// </summary>
        public event EventHandler TopologyChanged;

        public override string FullName => "Test.Events";

        public override bool Execute()
        {
            TopologyChanged?.Invoke(this, EventArgs.Empty);
            return false;
        }
    }

    /// <summary>Runs the given number of times.</summary>
    [Cyclic]
    public class CyclicTask : TestTask
    {
        private readonly string fullName;
        private readonly int times;
        private int runs;

        public CyclicTask(string fullName, int times)
        {
            this.fullName = fullName;
            this.times = times;
        }

        public override string FullName => fullName;

        /// <summary>
        /// Logs first, then counts: with times 3 the results are true, true, false, so exactly
        /// three entries appear.
        /// </summary>
        public override bool Execute()
        {
            TaskLog.Add(fullName);
            return ++runs < times;
        }
    }

    /// <summary>
    /// Marked Online and Cyclic and always returning true, so it runs only while the topology is
    /// online and repeats until access is disconnected.
    /// </summary>
    [Online]
    [Cyclic]
    public class OnlineTask : TestTask
    {
        public override string FullName => "Test.Online";

        public override bool Execute()
        {
            TaskLog.Add(FullName);
            return true;
        }
    }
}
