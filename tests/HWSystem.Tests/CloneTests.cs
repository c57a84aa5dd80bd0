/*
 * Checks that cloning a topology keeps its hardware objects and their signals. It also checks that
 * Topology.Equals compares contents, so a property added to the original makes it differ from the
 * clone.
 */
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class CloneTests
    {
        [Fact]
        public void CloneEqualsItsOriginalUntilAPropertyChanges()
        {
            var builder = new TopologyBuilder();
            var topology = (Topology)builder.CreateTopology("System");
            var rack = builder.CreateRack("Rack", new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"), null);
            var connectorPosition = new ModulePosition(1, 1, 0, 0, 3, 0, "CON");
            // The connector pin and the IO node signal are looked up again in the clone by
            // position, so the clone must carry the signals as well as the objects.
            builder.CreateConnector("CON", connectorPosition, null).AddSignal("P1", new SignalPosition(0, 1, "Connector"));
            var nodePosition = new ModulePosition(1, 1, 0, 0, 4, 2621, "IONode");
            var node = (ComputationNode)builder.CreateIONode("Node", nodePosition, null);
            node.AddComponent().GetChannelCreator().AddChannel(1).GetSignalCreator().AddSignal("Temp", new SignalPosition(0, 7, "ADC"));

            var clone = (Topology)topology.Clone();

            Assert.True(topology.Equals(clone));
            Assert.Equal("P1", ((Connector)clone.GetHWObject(connectorPosition)).Pins.Single().Name);
            Assert.Equal("Temp", ((ComputationNode)clone.GetHWObject(nodePosition)).GetChannel(1).Signals.Single().Name);
            // Adding a property node to the original rack after cloning must make the two
            // topologies unequal.
            rack.Properties.AddNode("General").AddValue("Name", "Main rack");
            Assert.False(topology.Equals(clone));
        }
    }
}
