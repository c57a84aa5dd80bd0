/*
 * Maps RapidPro module types to tree item type names through a fixed static table, and falls back
 * to the module's own type when no entry matches. Every entry maps a name to itself, so
 * GetTreeItemType returns item.ModuleType in all cases. The table's main effect is to fix the nine
 * names that GetAllTypes reports.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Frame.Converter
{
    [ItemTypeConverter("RapidPro")]
    public class RapidProTreeItemType : IItemTypeConverter
    {
        private static readonly Dictionary<string, string> converterMap;

        static RapidProTreeItemType()
        {
            converterMap = new Dictionary<string, string>();
            converterMap.Add("PS", "PS");
            converterMap.Add("SC", "SC");
            converterMap.Add("MC", "MC");
            converterMap.Add("System", "System");
            converterMap.Add("Rack", "Rack");

            converterMap.Add("CON", "CON");
            converterMap.Add("Channel", "Channel");
            converterMap.Add("Board", "Board");
            converterMap.Add("SUP", "SUP");
        }

        #region IItemTypeConverter メンバ

        public ICollection<string> GetAllTypes()
        {
            // Returns the dictionary's live value view, which callers cannot add to.
            return RapidProTreeItemType.converterMap.Values;
        }

        public string GetTreeItemType(ModulePosition item)
        {
            string pType;

            if (!RapidProTreeItemType.converterMap.TryGetValue(item.ModuleType, out pType))
            {
                pType = item.ModuleType;
            }
            return pType;
        }

        #endregion
    }
}
