/*
 * Covers data model behaviour of topology objects and of the property nodes made by a node
 * creator. The first test checks that a board takes its name from General\Name in its data node
 * and falls back to the given name otherwise. It also checks that a module's Layer comes from its
 * position rather than from its data node, and that a module works as an editable inventory
 * dictionary. The second test checks path-based node creation and lookup, deep cloning and
 * equality by content.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class DataModelTests
    {
        [Fact]
        public void NamesLayersAndInventoryOfObjects()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var nodes = builder.GetNodeCreator("DataModel");
            var data = nodes.CreateNode("Board");
            data.AddNode("General").AddValue("Name", "Front board");
            var named = (Board)builder.CreateBoard("B1", new ModulePosition(1, 1, 0, 1, 0, 0, "Board"), data);
            var unnamed = (Board)builder.CreateBoard("B2", new ModulePosition(1, 1, 0, 2, 0, 0, "Board"), nodes.CreateNode("Board"));
            var stale = nodes.CreateNode("SC");
            // Layer 9 is put in the data node on purpose; the position below has 3 in its third
            // field and the assert expects 3, so the position wins, as it does for the fresh
            // module with 2.
            stale.AddValue("Layer", 9u);
            var module = (HWModule)builder.CreateHWModule("SC", stale, new ModulePosition(1, 1, 3, 0, 2, 1234, "SC"),
                new Dictionary<string, object> { { "Serial", "A1" } });
            var fresh = builder.CreateHWModule("PS", null, new ModulePosition(1, 1, 2, 0, 2, 1234, "PS"));

            Assert.Equal("Front board", named.Name);
            Assert.Equal("B2", unnamed.Name);
            Assert.True(module.Properties.TryGetValue("Layer", out var layer));
            Assert.Equal(3u, layer.Value);
            Assert.True(fresh.Properties.TryGetValue("Layer", out layer));
            Assert.Equal(2u, layer.Value);

            // Add appends a new key and Update replaces an existing one; the dictionary copy below
            // expects exactly Serial and Firmware, so nothing else is held as inventory.
            module.Add("Firmware", "1.0");
            module.Update("Serial", "A2");
            Assert.Equal("A2", module.GetInventoryData("Serial"));
            Assert.Null(module.GetInventoryData("Missing"));
            Assert.Equal(new Dictionary<string, object> { { "Serial", "A2" }, { "Firmware", "1.0" } }, new Dictionary<string, object>(module));
        }

        [Fact]
        public void NodesAreMadeOnceCopiedDeepAndEqualByContent()
        {
            var nodes = new TopologyBuilder().GetNodeCreator("DataModel");
            var root = nodes.CreateNode("Root");
            var signal = root.AddNode(@"Signals\Signal 1");
            root.AddNode(@"Signals\Signal 2").AddValue("Name", "B");

            // Adding an existing path returns the node already there instead of making a second
            // one.
            Assert.Same(signal, root.AddNode(@"Signals\Signal 1"));
            Assert.True(root.TryGetNode("Signals", out var signals));
            // Contains takes backslash paths relative to the node, reaching both child nodes and
            // values such as Signal 2\Name.
            Assert.True(signals.Contains("Signal 1") && signals.Contains(@"Signal 2\Name"));
            Assert.False(root.Contains(@"Signals\Signal 3"));
            Assert.Equal("Signal 1", signal.Name);

            // The clone is expected to be deep: it is equal with the same hash code, yet changing
            // a value in it leaves the root unchanged.
            var copy = (INode)((ICloneable)root).Clone();
            Assert.Equal(root, copy);
            Assert.Equal(root.GetHashCode(), copy.GetHashCode());

            Assert.True(copy.TryGetValue(@"Signals\Signal 2\Name", out var name));
            name.SetValue("C");
            Assert.True(root.TryGetValue(@"Signals\Signal 2\Name", out var original));
            Assert.Equal("B", original.Value);
            // Equality compares content, so one changed value makes the nodes unequal; after the
            // value is set back, the extra node added to the copy still keeps them unequal.
            Assert.NotEqual(root, copy);
            copy.AddNode("Extra");
            name.SetValue("B");
            Assert.NotEqual(root, copy);
        }
    }
}
