/*
 * Builds a topology with a rack, a module whose two channel signals are wired to two connector
 * pins, and an IO node with one signal, then prints each element. Every property node comes from
 * Named, which relies on the node creator Main stores first. After attaching a hardware access
 * object it reports a configuration change for the module. It then clones the topology and
 * compares the clone with the original, before and after editing the clone's rack.
 */
using System;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using torneTec.HostCoreServer.HWSystem.Stubs;

namespace torneTec.HostCoreServer.HWSystem.Example
{
    /// <summary>
    /// Builds a small topology, prints it with the modules' configuration ports and wired pins,
    /// goes online with the hardware access stand-in and compares a clone with the original.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Main sets this before the first Named call; Named throws NullReferenceException while it
        /// is null.
        /// </summary>
        private static INodeCreator nodes;

        public static void Main()
        {
            var builder = new TopologyBuilder();
            builder.SetSystemType("RapidPro");
            var topology = (Topology)builder.CreateTopology("Test bench");
            nodes = builder.GetNodeCreator("DataModel");

            var rackPosition = new ModulePosition(1, 1, 0, 0, 0, 0, "Rack");
            builder.CreateRack("Rack", rackPosition, Named("Rack", "Main rack"));
            var module = builder.CreateHWModule("SC", Named("SC", "Sensor conditioning"), new ModulePosition(1, 1, 0, 0, 2, 1234, "SC"));
            var connector = builder.CreateConnector("CON", new ModulePosition(1, 1, 0, 0, 3, 0, "CON"), Named("CON", "Front connector"));
            // Channel 1 gets signal position (2, 1, "ADC") wired to connector pin X1, and channel
            // 2 is wired to X2 in the same way.
            for (uint channel = 1; channel <= 2; channel++)
            {
                var signal = module.AddChannel(channel, 2).AddSignal(new SignalPosition(2, channel, "ADC"));
                ((StandardSignal)signal).Add(connector.AddSignal("X" + channel, new SignalPosition(0, channel, "Connector")));
            }
            var node = (ComputationNode)builder.CreateIONode("Node", new ModulePosition(1, 1, 0, 0, 4, 2621, "IONode"), Named("IONode", "Sensor board"));
            node.AddComponent().GetChannelCreator().AddChannel(1).GetSignalCreator().AddSignal("Temperature", new SignalPosition(0, 1, "ADC"));

            foreach (HardwareObject obj in topology.GetElements(null))
            {
                Console.WriteLine(obj);
                // Elements without a module block print their own signal pins. Modules print each
                // configuration port with the names of the pins wired to its signals.
                var block = obj.ConfigElement as ModuleBlock;
                if (block == null)
                {
                    foreach (var signal in obj.SignalPins)
                    {
                        Console.WriteLine("  {0} ({1}) -> {2}", signal.Name, signal.Type, string.Join(", ", signal.Connected.Select(s => s.Name)));
                    }
                    continue;
                }
                foreach (var port in block.AllModulePorts)
                {
                    var pins = port.GetHWSignals().SelectMany(s => s.Connected).Select(s => s.Name);
                    Console.WriteLine("  {0} ({1}) -> {2}", port.Name, port.SignalPosition.PortType, string.Join(", ", pins));
                }
            }

            var access = new HardwareAccessStub();
            topology.HardwareAccess = access;
            Console.WriteLine("Online: {0}", topology.Online);
            access.ReportConfigurationChanged(module.ModulePosition);
            Console.WriteLine("Configuration change reported for {0}", module);

            var clone = (Topology)topology.Clone();
            Console.WriteLine("Clone equals original: {0}", topology.Equals(clone));
            ((HardwareObject)clone.GetHWObject(rackPosition)).Properties.AddNode("General").AddValue("Name", "Spare rack");
            Console.WriteLine("After renaming the clone's rack: {0}", topology.Equals(clone));
        }

        private static INode Named(string type, string name)
        {
            var node = nodes.CreateNode(type);
            node.AddNode("General").AddValue("Name", name);
            return node;
        }
    }
}
