/*
 * Tests that a topology assembled through TopologyBuilder lists its objects in a fixed order,
 * finds them by type and by position, and rejects a second module at an occupied position. It also
 * checks that removing by position raises TopologyModified once and takes the object out of
 * lookup. Test parallelization is turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class TopologyTests
    {
        /// <summary>
        /// Shared positions differ only in the fifth coordinate, the number and the type string, so
        /// each test object gets its own slot.
        /// </summary>
        private static readonly ModulePosition RackPosition = new ModulePosition(1, 1, 0, 0, 0, 0, "Rack");
        private static readonly ModulePosition ModulePosition = new ModulePosition(1, 1, 0, 0, 2, 1234, "SC");
        private static readonly ModulePosition ConnectorPosition = new ModulePosition(1, 1, 0, 0, 3, 0, "CON");
        private static readonly ModulePosition NodePosition = new ModulePosition(1, 1, 0, 0, 4, 2621, "IONode");

        [Fact]
        public void BuildsTopologyFindsItsObjectsAndRemovesThem()
        {
            var builder = new TopologyBuilder();
            builder.SetSystemType("RapidPro");
            var topology = (Topology)builder.CreateTopology("System");
            var node = builder.CreateIONode("Node", NodePosition, null);
            var connector = builder.CreateConnector("CON", ConnectorPosition, null);
            var module = builder.CreateHWModule("SC", null, ModulePosition);
            var rack = builder.CreateRack("Rack", RackPosition, null);
            var board = builder.CreateBoard("Board", new ModulePosition(1, 1, 0, 1, 0, 0, "Board"), null);
            var fan = (HardwareObject)builder.CreateHardwareObject("Fan", new ModulePosition(1, 1, 0, 1, 1, 0, "FAN"), null,
                new Dictionary<string, object> { { "Speed", 3 } });
            var sensor = builder.CreateHardwareObject("Sensor", new ModulePosition(1, 1, 0, 1, 2, 0, "SEN"), null);

            // The expected order (topology, rack, module, connector, node, board, fan, sensor) is
            // not the order of creation, so this also checks how GetElements orders its result.
            Assert.True(new IHardwareObject[] { topology, rack, module, connector, node, board, fan, sensor }.SequenceEqual(topology.GetElements(null)));
            Assert.Equal(3, fan.GetInventoryData("Speed"));
            Assert.Same(module, topology.GetElements("SC").Single());
            Assert.Same(connector, topology.GetHWObject(new ModulePosition(1, 1, 0, 0, 3, 0, "CON")));
            // Same coordinates as ModulePosition but type "PS", so a different type string on an
            // occupied position is expected to be rejected.
            Assert.Throws<ArgumentException>(() => builder.CreateHWModule("PS", null, new ModulePosition(1, 1, 0, 0, 2, 1234, "PS")));

            var modified = 0;
            // The handler is attached after building, so only the removal below can raise the
            // count.
            topology.TopologyModified += (sender, e) => modified++;
            builder.Remove(ConnectorPosition);

            Assert.Equal(1, modified);
            Assert.Null(topology.GetHWObject(ConnectorPosition));
        }
    }
}
