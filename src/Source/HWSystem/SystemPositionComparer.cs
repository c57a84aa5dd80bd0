/*
 * Forms the root of the comparer chain and orders module positions by system number alone,
 * ascending. The rack, layer and board comparers defer to it before looking at their own key.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class SystemPositionComparer : Comparer<ModulePosition>
    {
        #region IComparer<ModulePosition> Members

        public override int Compare(ModulePosition x, ModulePosition y)
        {
            if (x.System == y.System)
            {
                return 0;
            }
            else if (x.System > y.System)
            {
                return 1;
            }
            return -1;
        }

        #endregion
    }
}
