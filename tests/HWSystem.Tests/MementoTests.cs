/*
 * Checks that objects built in one topology can be rebuilt in another from their mementos. Each
 * kind of object is expected to come back as its own type: a module, a computation node, a
 * connector and a plain rack. The copies keep their names, inventory data, components and
 * channels. They also keep their signal names in the order added, and their pins.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class MementoTests
    {
        [Fact]
        public void ObjectsComeBackFromTheirMementosByType()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var rack = (HardwareObject)builder.CreateRack("Rack", new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"), null);
            var connector = (HardwareObject)builder.CreateConnector("CON", new ModulePosition(1, 1, 0, 0, 3, 0, "CON"), null);
            var module = (HardwareObject)builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, 1234, "SC"),
                new Dictionary<string, object> { { "Serial", "A1" } });
            var node = (ComputationNode)builder.CreateIONode("Node", new ModulePosition(1, 1, 0, 0, 4, 2621, "IONode"), null);
            var channel = node.AddComponent().GetChannelCreator().AddChannel(3);
            channel.GetSignalCreator().AddSignal("Temp", new SignalPosition(0, 7, "ADC"));
            // A second signal in the same channel lets the test check that signal order survives
            // the copy.
            channel.GetSignalCreator().AddSignal("Flow", new SignalPosition(0, 8, "ADC"));

            var rebuilt = new TopologyBuilder();
            rebuilt.CreateTopology("Copy");
            // A second builder, whose topology is Copy, rebuilds each object, and
            // CreateHardwareObject is expected to pick the class from the memento.
            var moduleCopy = Assert.IsType<HWModule>(rebuilt.CreateHardwareObject(module.GetMemento()));
            var nodeCopy = Assert.IsType<ComputationNode>(rebuilt.CreateHardwareObject(node.GetMemento()));
            Assert.IsType<Connector>(rebuilt.CreateHardwareObject(connector.GetMemento()));
            // The rack has no more specific class and comes back as HardwareObject.
            Assert.IsType<HardwareObject>(rebuilt.CreateHardwareObject(rack.GetMemento()));

            Assert.Equal("SC", moduleCopy.Name);
            Assert.Equal("A1", moduleCopy.GetInventoryData("Serial"));
            Assert.Equal("Node", nodeCopy.Name);
            Assert.Single(nodeCopy.Components);
            Assert.Equal(new[] { "Temp", "Flow" }, nodeCopy.GetChannel(3).Signals.Select(s => s.Name));
            // Pins are compared as sequences, one by one, against the original node's signals.
            Assert.Equal(node.Signals.Select(s => s.Pin), nodeCopy.Signals.Select(s => s.Pin));
        }
    }
}
