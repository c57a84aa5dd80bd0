/*
 * Builds a computation node with two components, each holding one channel with one signal, and
 * checks how the node finds them and where their property nodes sit. Channels are found by number
 * and signals by their full signal position, type included. Each signal's Properties is the very
 * node under Component, Channel and Signals in the node's own properties.
 */
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class IONodeTests
    {
        [Fact]
        public void NodeHoldsComponentsChannelsAndSignalsWithTheirPropertyNodes()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var node = (ComputationNode)builder.CreateIONode("Node", new ModulePosition(1, 1, 0, 0, 4, 2621, "IONode"), null);
            var component = node.AddComponent();
            var channel = component.GetChannelCreator().AddChannel(3);
            var temperature = channel.GetSignalCreator().AddSignal("Temp", new SignalPosition(0, 7, "ADC"));
            var flow = node.AddComponent().GetChannelCreator().AddChannel(4).GetSignalCreator().AddSignal("Flow", new SignalPosition(0, 2, "ADC"));

            Assert.Equal(2, node.Components.Count);
            Assert.Same(channel, node.GetChannel(3));
            Assert.Null(node.GetChannel(5));
            Assert.Same(temperature, channel.Signals.Single());
            // Node.Signals is expected to list the flow signal first, although its component was
            // added after the temperature signal's.
            Assert.True(new[] { flow, temperature }.SequenceEqual(node.Signals));
            Assert.Same(temperature, node.GetSignal(new SignalPosition(0, 7, "ADC")));
            // Same slot and pin but another signal type finds nothing, so the type is part of the
            // lookup.
            Assert.Null(node.GetSignal(new SignalPosition(0, 7, "DAC")));

            // The first component is numbered 0, and the signal node is named after its pin 7.
            Assert.True(node.Properties.TryGetNode(@"Component 0\Channel 3\Signals\Signal 7", out var signalNode));
            Assert.Same(signalNode, temperature.Properties);
            Assert.True(node.Properties.Contains(@"Component 0\Channel 4\Signals\Signal 2"));
        }
    }
}
