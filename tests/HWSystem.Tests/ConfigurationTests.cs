/*
 * Checks the configuration block that building an object in a topology gives it. A rack gets a
 * general block, while a module gets a ModuleBlock whose channels, config data paths and module
 * ports follow the channels and signals added to the module. The test adds two channel signals and
 * one module-level connector signal. It then walks from the block to the ports and back to the
 * signals. Finally it shows a channel's name being read from its config data node.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ModuleBlockHoldsAChannelPerChannelAndAPortPerSignal()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var rack = (HardwareObject)builder.CreateRack("Rack", new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"), null);
            var module = builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 2, 0, 5, 1234, "SC"));
            // Channel 1 on slot 5 with pin 1; the signal is kept so its port can be looked up
            // later, and it is expected to be named Port 1.
            var first = module.AddChannel(1, 5).AddSignal(new SignalPosition(5, 1, "ADC"));
            module.AddChannel(2, 5).AddSignal(new SignalPosition(5, 2, "ADC"));
            // Added to the module itself, not to a channel; its Direction property of Input is
            // expected to carry over to its port, while the channel signals get Bidirectional
            // ports.
            var input = module.AddSignal(new SignalPosition(5, 3, "Connector"), new Dictionary<string, object> { { "Direction", "Input" } });

            Assert.IsType<GeneralConfigBlock>(rack.ConfigElement);
            var block = (ModuleBlock)((HardwareObject)module).ConfigElement;
            Assert.Equal(new uint[] { 1, 2 }, block.Channels.Select(c => c.ChannelNo));
            Assert.True(block.ConfigData.TryGetValue(@"Channel 2\Slot", out var slot));
            Assert.True(block.ConfigData.TryGetValue(@"Channel 2\Layer", out var layer));
            // Slot and Layer are stored as uint, so the expected values carry the u suffix; a
            // boxed int 5 would not equal a boxed uint 5.
            Assert.Equal(new object[] { 5u, 2u }, new[] { slot.Value, layer.Value });
            Assert.Equal(3, block.AllModulePorts.Count);

            var port = (ModulePort)block.GetModulePort(first.SignalPosition);
            Assert.Same(port, block.Channels[0].ModulePorts.Single());
            Assert.Same(first, port.GetHWSignals().Single());
            var helper = new FindSignalHelper(5, 1);
            new FindSignalHelper(5, 2);
            Assert.True(helper.SignalComparer((HWSignal)first));
            Assert.Equal("Port 1", first.Name);
            Assert.Equal(SignalDirection.Bidirectional, port.Direction);
            var inputPort = (ModulePort)block.GetModulePort(input.SignalPosition);
            Assert.Same(inputPort, block.ModulePorts.Single());
            Assert.Equal(SignalDirection.Input, inputPort.Direction);
            Assert.True(block.ConfigData.Contains(@"ConnectorPorts\Port 1"));
            Assert.True(block.ConfigData.Contains(@"Channel 1\ModulePorts\Port 1"));

            // A name written into channel 2's config node after construction is expected to show
            // through GetHWChannel, while channel 1, given no name, reads as an empty string.
            block.Channels[1].ConfigData.AddNode(@"Configuration\GlobalConfiguration").AddValue("Name", "Coolant");
            Assert.Equal("Coolant", module.GetHWChannel(2).Name);
            Assert.Equal("", module.GetHWChannel(1).Name);
        }
    }
}
