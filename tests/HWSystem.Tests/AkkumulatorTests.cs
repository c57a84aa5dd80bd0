/*
 * Checks that Akkumulator folds a run of add, remove and change reports into one result. An add
 * followed by a remove of the same object should cancel out, and Reset should hand back that
 * result and start again empty.
 */
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class AkkumulatorTests
    {
        [Fact]
        public void AccumulatesAddedRemovedAndFirstOldValues()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("System");
            var cancelled = builder.CreateRack("R1", new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"), null);
            var added = builder.CreateRack("R2", new ModulePosition(1, 2, 0, 0, 0, 0, "Rack"), null);
            var removed = builder.CreateRack("R3", new ModulePosition(1, 3, 0, 0, 0, 0, "Rack"), null);
            var changed = builder.CreateRack("R4", new ModulePosition(1, 4, 0, 0, 0, 0, "Rack"), null);
            var value = changed.Properties.AddValue("Rate", 3);
            var accumulator = new Akkumulator();

            // R1 is added and then removed, so it is expected in neither Added nor Removed.
            accumulator.AddAdded(cancelled);
            accumulator.AddRemoved(cancelled);
            accumulator.AddRemoved(removed);
            // A change reported for a removed object is expected to be dropped, so R3 appears only
            // in Removed.
            accumulator.AddChanged(removed, new Dictionary<IValue, object> { { value, 0 } });
            // For two changes of one value, the first old value is kept: 1 is expected, not 2.
            accumulator.AddChanged(changed, new Dictionary<IValue, object> { { value, 1 } });
            accumulator.AddChanged(changed, new Dictionary<IValue, object> { { value, 2 } });
            // This change of R2 comes before R2 is added and is expected to vanish, leaving R4 as
            // the single changed object.
            accumulator.AddChanged(added, new Dictionary<IValue, object> { { value, 1 } });
            accumulator.AddAdded(added);
            var result = accumulator.Reset();

            Assert.Same(added, Assert.Single(result.Added));
            Assert.Same(removed, Assert.Single(result.Removed));
            var changes = Assert.Single(result.Changed);
            Assert.Same(changed, changes.Key);
            Assert.Equal(1, changes.Value[value]);
            // A second Reset is expected to return empty collections, because the first one
            // cleared the state.
            result = accumulator.Reset();
            Assert.Empty(result.Added);
            Assert.Empty(result.Removed);
            Assert.Empty(result.Changed);
        }
    }
}
