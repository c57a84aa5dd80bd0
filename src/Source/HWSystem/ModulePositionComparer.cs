/*
 * Orders module positions by the base board comparison, then slot, then DS number, then module
 * type. "SC" is treated as "PS", so two positions whose types are each "PS" or "SC" compare equal
 * at that step.
 */
using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class ModulePositionComparer : BoardPositionComparer
    {
        #region IComparer<ModulePosition> Members

        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int state = base.Compare(x, y);
            if (state != 0)
            {
                return state;
            }
            if (x.Slot > y.Slot)
            {
                return 1;
            }
            else if (x.Slot < y.Slot)
            {
                return -1;
            }
            if (x.DSNumber > y.DSNumber)
            {
                return 1;
            }
            else if (x.DSNumber < y.DSNumber)
            {
                return -1;
            }

            if ((x.ModuleType == "PS" || x.ModuleType == "SC") && (y.ModuleType == "PS" || y.ModuleType == "SC"))
            {
                return 0;
            }

            // String.Compare here is culture-sensitive. For example, "SC" against "DIO" compares
            // "PS" with "DIO" and returns a positive value.
            return String.Compare(x.ModuleType == "SC" ? "PS" : x.ModuleType, y.ModuleType == "SC" ? "PS" : y.ModuleType);
        }

        #endregion
    }
}
