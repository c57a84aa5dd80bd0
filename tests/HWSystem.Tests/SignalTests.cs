/*
 * Checks how a module holds its channels and signals, and how connector pins are wired to module
 * signals. The first test expects channels in order of number, each channel's signal found through
 * it, and module-level signals listed after channel ones. The second test expects a connector to
 * return its existing pin for a repeated position, and a connection added from the signal side to
 * show on both ends. It also expects lookups by pin to find the owning object, and clearing the
 * connector to undo all of that.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class SignalTests
    {
        [Fact]
        public void ModuleHoldsItsChannelsAndSignals()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var module = builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, 1234, "SC"));
            var first = module.AddChannel(1, 2).AddSignal(new SignalPosition(2, 1, "ADC"));
            var second = module.AddChannel(2, 2).AddSignal(new SignalPosition(2, 2, "ADC"));
            // Added to the module, not to a channel, so its Parent is the module itself.
            var moduleSignal = module.AddSignal(new SignalPosition(2, 3, "DAC"));

            Assert.Equal(new uint[] { 1, 2 }, module.Channels.Select(c => c.ChannelNo));
            Assert.Same(first, module.GetHWChannel(1).Signals.Single());
            Assert.Same(second, module.GetHWChannel(2).Signals.Single());
            Assert.Null(module.GetHWChannel(3));
            // Module.Signals is expected in the order added: the two channel signals, then the
            // module's own.
            Assert.True(new[] { first, second, moduleSignal }.SequenceEqual(module.Signals));
            Assert.Same(module, moduleSignal.Parent);
        }

        [Fact]
        public void ConnectorPinsAreWiredToModuleSignalsBothWays()
        {
            var builder = new TopologyBuilder();
            var topology = (Topology)builder.CreateTopology("System");
            var module = (HWModule)builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, 1234, "SC"));
            var connector = (Connector)builder.CreateConnector("CON", new ModulePosition(1, 1, 0, 0, 3, 0, "CON"), null);
            var signal = (StandardSignal)module.AddChannel(1, 2).AddSignal(new SignalPosition(2, 1, "ADC"));
            var pin = connector.AddSignal("X1", new SignalPosition(0, 1, "Connector"));

            // A second add at the same position returns the first pin; no second pin is made.
            Assert.Same(pin, connector.AddSignal("Again", new SignalPosition(0, 1, "Connector")));
            Assert.Same(pin, connector.Pins.Single());
            Assert.Same(pin, connector.GetSignal(new SignalPosition(0, 1, "Connector")));
            Assert.Null(connector.GetSignal(new SignalPosition(0, 2, "Connector")));

            // Connecting from the signal side alone is expected to link both ends.
            signal.Add(pin);
            Assert.Same(pin, signal.Connected.Single());
            Assert.Same(signal, pin.Connected.Single());
            Assert.Same(pin, module.GetConnectorPin(signal.Pin));
            // The topology maps each pin to the object that owns it, the connector for its pin and
            // the module for its signal.
            Assert.Same(connector, topology.GetHWObject(pin.Pin));
            Assert.Same(module, topology.GetHWObject(signal.Pin));

            // Clearing the connector removes its pins and their connections on the module side
            // too, so the module no longer finds a connector pin for its signal.
            connector.Clear();
            Assert.Empty(signal.Connected);
            Assert.Empty(pin.Connected);
            Assert.Empty(connector.Pins);
            Assert.Null(module.GetConnectorPin(signal.Pin));
        }
    }
}
