/*
 * Checks how RapidPro and SmartHil tree-item-type mappers turn a position's type string and number
 * into a tree item type name, and how many names each reports.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Converter;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class TreeItemTypeTests
    {
        /// <summary>
        /// Only the type and number vary; all other coordinates stay fixed.
        /// </summary>
        private static ModulePosition Position(string type, uint dsNumber)
        {
            return new ModulePosition(1, 1, 0, 0, 4, dsNumber, type);
        }

        [Fact]
        public void PositionsMapToTheSystemsTreeItemTypes()
        {
            var rapidPro = new RapidProTreeItemType();
            var smartHil = new SmartHilTreeItemType();

            Assert.Equal("SC", rapidPro.GetTreeItemType(Position("SC", 1234)));
            Assert.Equal("IONode", rapidPro.GetTreeItemType(Position("IONode", 2621)));
            Assert.Equal(9, rapidPro.GetAllTypes().Count);
            // SmartHil uses the number as well as the type: IONode with 2621 becomes SensorBoard
            // and with 2601 ActorBoard, while 1234 falls back to the plain IONode name.
            Assert.Equal("SensorBoard", smartHil.GetTreeItemType(Position("IONode", 2621)));
            Assert.Equal("ActorBoard", smartHil.GetTreeItemType(Position("IONode", 2601)));
            Assert.Equal("SensorChannel", smartHil.GetTreeItemType(Position("IOChannel", 2621)));
            Assert.Equal("HilRack", smartHil.GetTreeItemType(Position("Rack", 0)));
            Assert.Equal("IONode", smartHil.GetTreeItemType(Position("IONode", 1234)));
            Assert.Equal("SC", smartHil.GetTreeItemType(Position("SC", 1234)));
            Assert.Contains("BusBoard", smartHil.GetAllTypes());
            // SmartHil reports eleven types against RapidPro's nine.
            Assert.Equal(11, smartHil.GetAllTypes().Count);
        }
    }
}
