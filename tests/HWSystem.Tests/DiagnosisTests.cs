/*
 * Supplies a diagnosis handler plug-in marked with the same name as the other test plug-ins. It
 * checks that a topology created by the builder takes this handler as its DiagnosisHandler, and
 * that an object created afterwards gets its helper from it.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    /// <summary>The test's own diagnosis handler plug-in.</summary>
    [DiagnoseHandler("RapidPro")]
    public class TestDiagnosisHandler : IDiagnosisHandler
    {
        /// <summary>
        /// Keeps the topology it serves; the test checks it is the very topology the builder
        /// created.
        /// </summary>
        public TestDiagnosisHandler(ITopology topology)
        {
            Topology = topology;
        }

        public ITopology Topology { get; }

        /// <summary>
        /// Gives each object a new helper wrapping that object, which lets the test trace a helper
        /// back to its object.
        /// </summary>
        public IDiagnosisHelper GetModuleHandler(IHardwareObject module)
        {
            return new TestDiagnosisHelper(module);
        }
    }

    public class TestDiagnosisHelper : IDiagnosisHelper
    {
        public TestDiagnosisHelper(IHardwareObject module)
        {
            Module = module;
        }

        public IHardwareObject Module { get; }
    }

    public class DiagnosisTests
    {
        [Fact]
        public void DiagnosisComesFromTheSystemHandler()
        {
            var builder = new TopologyBuilder();
            var topology = (Topology)builder.CreateTopology("System");
            var rack = builder.CreateRack("Rack", new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"), null);

            var handler = Assert.IsType<TestDiagnosisHandler>(topology.DiagnosisHandler);
            Assert.Same(topology, handler.Topology);
            // The rack was made after the topology, and its DiagnoseHelper is expected to wrap the
            // rack itself.
            Assert.Same(rack, Assert.IsType<TestDiagnosisHelper>(rack.DiagnoseHelper).Module);
        }
    }
}
