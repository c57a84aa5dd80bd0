/*
 * Supplies a hardware library plug-in named Bench with two elements, and checks the combined
 * library HWLib.HWLib. The combined library is expected to find a library by name and return the
 * same instance each time. It returns itself for an empty name and an empty library for an unknown
 * one. It also searches elements across its libraries by DS number.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    /// <summary>The test's own hardware library: a sensor board and a sensor conditioning module.</summary>
    [HWLib("Bench")]
    public class BenchLibrary : IHWLib
    {
        /// <summary>
        /// Filled once in the constructor from a builder with its own topology named Library.
        /// </summary>
        private readonly List<IHardwareObject> elements = new List<IHardwareObject>();

        public BenchLibrary()
        {
            var builder = new TopologyBuilder();
            builder.CreateTopology("Library");
            elements.Add(builder.CreateIONode("Sensor board", new ModulePosition(1, 1, 0, 0, 4, 2621, "IONode"), null));
            elements.Add(builder.CreateHWModule("SC", null, new ModulePosition(1, 1, 0, 0, 2, 1234, "SC")));
        }

        /// <summary>
        /// Returns null for every index.
        /// </summary>
        public IHWLib this[string index] => null;

        public IList<IHardwareObject> GetAllElements()
        {
            return elements;
        }

        public IList<IHardwareObject> GetObjectByDsNumber(uint dsNumber)
        {
            // Filters on the DS number in each element's position; for example, 2621 selects only
            // the sensor board.
            return elements.Where(e => e.ModulePosition.DSNumber == dsNumber).ToList();
        }
    }

    public class LibraryTests
    {
        [Fact]
        public void LibrariesAreFoundByNameAndSearchedTogether()
        {
            var libraries = new HWLib.HWLib();
            var bench = Assert.IsType<BenchLibrary>(libraries["Bench"]);

            Assert.Same(bench, libraries["Bench"]);
            Assert.Same(libraries, libraries[""]);
            Assert.Empty(libraries["Unknown"].GetAllElements());
            Assert.Same(bench.GetAllElements()[0], libraries.GetObjectByDsNumber(2621).Single());
            // The combined count expects exactly Bench's two elements.
            Assert.Equal(2, libraries.GetAllElements().Count);
        }
    }
}
