/*
 * Checks how a topology behaves once it has hardware access and when a task fails. The first test
 * uses objects of the reserved DS number, so they get the recording and online tasks of the test
 * plug-in loader. It shows that online tasks wait for access, that mounting and configuration
 * reads and writes reach the devices in order, and that disconnecting stops online work. The
 * second test uses the failing DS number: a failed init task is traced, while failed read and
 * write calls throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Stubs;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class HardwareAccessTests
    {
        private const uint Reserved = TestPluginLoader.Reserved;

        [Fact]
        public void OnlineTopologyReachesItsDevicesUntilDisconnected()
        {
            var builder = new TopologyBuilder();
            var topology = (Topology)builder.CreateTopology("System");
            var board = (HardwareObject)builder.CreateBoard("Board", new ModulePosition(1, 1, 0, 1, 0, Reserved, "Board"), null);
            var ps = (HWModule)builder.CreateHWModule("PS", null, new ModulePosition(1, 1, 0, 0, 1, Reserved, "PS"));
            var sc = (HWModule)builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, Reserved, "SC"));
            TaskLog.Clear();

            // Run while no hardware access is set, so the topology is offline; the log must still
            // be empty right after access is assigned below.
            sc.Run("Test.Online", new Dictionary<string, object>());
            Assert.False(topology.Online);
            var access = new HardwareAccessStub();
            topology.HardwareAccess = access;
            Assert.True(topology.Online);
            Assert.Empty(TaskLog.Entries);

            // Reporting a changed configuration for the SC position is expected to cause one
            // Read.Configuration SC, the first entry of the log below.
            access.ReportConfigurationChanged(sc.ModulePosition);
            topology.ReadMountingParameters();
            topology.WriteMountingParameters();
            ((IHardwareConfig)sc.ConfigElement).ReadConfiguration();
            ((IHardwareConfig)board.ConfigElement).WriteConfiguration();
            // Mounting reads and writes cover PS and SC but not the board, while configuration
            // calls reach only the object whose block is called.
            Assert.Equal(new[]
            {
                "Read.Configuration SC", "Read.Mounting PS", "Read.Mounting SC", "Write.Mounting PS", "Write.Mounting SC",
                "Read.Configuration SC", "Write.Configuration Board"
            }, TaskLog.Entries);
            // Both modules carry the test loader's version compare task, which marks their
            // firmware as old, so both are expected to need an update.
            topology.CheckFirmwareVersion();
            Assert.True(ps.UpdateRequired && sc.UpdateRequired);

            sc.Run("Test.Online", new Dictionary<string, object>());
            // The online task is cyclic and always returns true, so a count above one shows it
            // repeating while connected.
            Assert.True(SpinWait.SpinUntil(() => TaskLog.Count("Test.Online") > 1, TimeSpan.FromSeconds(10)));
            access.Disconnect();
            var runs = TaskLog.Count("Test.Online");
            // Gives any still-running cycle time to log again; the count is expected to stay where
            // it was at disconnection.
            Thread.Sleep(600);

            Assert.False(topology.Online);
            Assert.Equal(runs, TaskLog.Count("Test.Online"));

            // A fresh access object brings the topology back online.
            topology.HardwareAccess = new HardwareAccessStub();
            Assert.True(topology.Online);
        }

        [Fact]
        public void FailedConfigurationTasksReachTheirCaller()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var board = (HardwareObject)builder.CreateBoard("Board", new ModulePosition(1, 1, 0, 1, 0, TestPluginLoader.Failing, "Board"), null);
            var sc = (HWModule)builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, TestPluginLoader.Failing, "SC"));
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            // Captures trace output only while the board's config element is first fetched, which
            // is where the failing Init.Configuration task is expected to be reported.
            Trace.Listeners.Add(listener);
            var boardBlock = (IHardwareConfig)board.ConfigElement;
            Trace.Listeners.Remove(listener);
            listener.Flush();

            Assert.Contains("Error while executing task Init.Configuration", log.ToString());
            // Unlike the init task, failures of the write and read configuration tasks reach the
            // caller as an InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => boardBlock.WriteConfiguration());
            Assert.Throws<InvalidOperationException>(() => ((IHardwareConfig)sc.ConfigElement).ReadConfiguration());
        }
    }
}
