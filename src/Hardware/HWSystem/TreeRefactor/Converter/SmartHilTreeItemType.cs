/*
 * Resolves SmartHil tree item type names from a module's type together with its DS number, using a
 * static table keyed on both. A module whose pair is absent keeps its own ModuleType. So a
 * "System" module with DS number 0 becomes "HilSystem", while one with DS number 5 stays "System".
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Frame.Converter
{
    [ItemTypeConverter("SmartHil")]
    public class SmartHilTreeItemType : IItemTypeConverter
    {
        /// <summary>
        /// Composite lookup key: two keys are equal only when both Type and DsNumber match. Entries
        /// made with the single-argument constructor therefore only match positions whose DSNumber
        /// is 0.
        /// </summary>
        private struct Key
        {
            internal readonly uint DsNumber;
            internal readonly string Type;

            internal Key(string type, uint dsNumber)
            {
                this.Type = type;
                this.DsNumber = dsNumber;
            }
            internal Key(string type)
            {
                this.Type = type;
                this.DsNumber = 0;
            }

            internal Key(ModulePosition position)
            {
                this.Type = position.ModuleType;
                this.DsNumber = position.DSNumber;
            }

            public override bool Equals(object obj)
            {
                Key other = (Key)obj;
                return (other.DsNumber == this.DsNumber && this.Type == other.Type);
            }

            public override int GetHashCode()
            {
                return ((int)(this.Type.GetHashCode() ^ this.DsNumber));
            }

        }

        private static readonly Dictionary<Key, string> converterMap;

        static SmartHilTreeItemType()
        {
            converterMap = new Dictionary<Key, string>();
            converterMap.Add(new Key("System"), "HilSystem");
            converterMap.Add(new Key("Rack"), "HilRack");
            converterMap.Add(new Key("IONode"), "IONode");
            converterMap.Add(new Key("CN"), "CN");
            // An "IONode" with DS number 2621 yields "SensorBoard". An IONode with an unlisted
            // number such as 5 misses every entry and falls back to its own type, "IONode".
            converterMap.Add(new Key("IONode", 2621), "SensorBoard");
            converterMap.Add(new Key("IONode", 2601), "ActorBoard");
            converterMap.Add(new Key("IONode", 2671), "BusBoard");
            converterMap.Add(new Key("IOChannel", 2621), "SensorChannel");
            converterMap.Add(new Key("IOChannel", 2601), "ActorChannel");
            converterMap.Add(new Key("IOChannel", 2671), "BusChannel");
            converterMap.Add(new Key("Unit"), "Unit");
        }

        #region IItemTypeConverter メンバ

        public ICollection<string> GetAllTypes()
        {
            return SmartHilTreeItemType.converterMap.Values;
        }

        public string GetTreeItemType(ModulePosition item)
        {
            string pType;

            // The key is built from both the position's ModuleType and its DSNumber, and a miss is
            // not retried with DS number 0.
            if (!SmartHilTreeItemType.converterMap.TryGetValue(new Key(item), out pType))
            {
                pType = item.ModuleType;
            }
            return pType;
        }

        #endregion
    }
}
