/*
 * Checks running tasks from the test plug-in loader on objects of the reserved DS number. The
 * first test shows parameters set from the run dictionary, and the config block made on demand. It
 * also shows the init sequence running once, step by step across all objects, and topology events
 * counted through TopologyModified. The second test shows a cyclic task running until it returns
 * false, and an endless one ending only on Stop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class TaskTests
    {
        private const uint Reserved = TestPluginLoader.Reserved;

        [Fact]
        public void RunsTasksWithTheirParametersAndTheInitSequenceOnce()
        {
            var builder = new TopologyBuilder();
            var topology = (Topology)builder.CreateTopology("System", new ModulePosition(1, 0, 0, 0, 0, Reserved, "System"));
            var module = (HWModule)builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, Reserved, "SC"));
            var modified = 0;
            topology.TopologyModified += (sender, e) => modified++;
            TaskLog.Clear();

            module.Run("Test.Parameter", new Dictionary<string, object> { { "Value", 42 } });
            // The expected log below holds no entry for this run with an empty dictionary.
            module.Run("Test.Parameter", new Dictionary<string, object>());
            // An object made directly, outside the builder, still runs the tasks of its reserved
            // DS number.
            var loose = new HardwareObject("Loose", new ModulePosition(1, 1, 0, 0, 9, Reserved, "Board"), null, null);
            loose.Run("Test.Parameter", new Dictionary<string, object> { { "Value", 7 } });
            Assert.Equal(new[] { "Test.Parameter 42", "Test.Parameter 7" }, TaskLog.Entries);
            // After the runs, the task instance that executed last no longer holds a value.
            Assert.Null(ParameterTask.LastRun.Value);

            // No config block exists until the Init.ConfigurationCreation task has run for the
            // module.
            Assert.Null(module.ExistingBlock);
            module.Run("Init.ConfigurationCreation");
            Assert.IsType<ModuleBlock>(module.ExistingBlock);

            TaskLog.Clear();
            topology.InitializeStructure();
            // Called twice, yet the expected log holds each step only once, and each step covers
            // System before SC before the next step starts.
            topology.InitializeStructure();
            Assert.Equal(new[]
            {
                "Init.SetVersion System", "Init.SetVersion SC", "Init.Routing System", "Init.Routing SC",
                "Read.Mounting System", "Read.Mounting SC", "Read.Configuration System", "Read.Configuration SC"
            }, TaskLog.Entries);

            // Init.Routing on the module and the events task's TopologyChanged are each expected
            // to raise TopologyModified once.
            modified = 0;
            module.Run("Init.Routing");
            topology.Run("Test.Events");
            Assert.Equal(2, modified);
        }

        [Fact]
        public void CyclicTasksRepeatUntilTheyEndOrAreStopped()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var module = (HWModule)builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, Reserved, "SC"));
            TaskLog.Clear();

            module.Run("Test.Cyclic", new Dictionary<string, object>());
            module.Run("Test.Endless", new Dictionary<string, object>());
            // Test.Cyclic ends itself after three runs, while Test.Endless has a limit of
            // int.MaxValue and only ends when stopped.
            Assert.True(SpinWait.SpinUntil(() => TaskLog.Count("Test.Cyclic") == 3 && TaskLog.Count("Test.Endless") > 3, TimeSpan.FromSeconds(10)));
            module.Stop("Test.Endless");
            var endless = TaskLog.Count("Test.Endless");
            // Leaves time for further entries to show up if either task were still running.
            Thread.Sleep(600);

            Assert.Equal(3, TaskLog.Count("Test.Cyclic"));
            Assert.Equal(endless, TaskLog.Count("Test.Endless"));
        }
    }
}
