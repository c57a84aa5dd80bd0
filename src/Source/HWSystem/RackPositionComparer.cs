/*
 * Orders module positions by system first, through the base class, then by rack ascending. For
 * example, system 1 rack 4 sorts before system 2 rack 0, because rack is never reached.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class RackPositionComparer : SystemPositionComparer
    {
        #region IComparer<ModulePosition> Members

        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int state = base.Compare(x, y);
            if (state != 0)
            {
                return state;
            }
            if (x.Rack == y.Rack)
            {
                return 0;
            }
            else if (x.Rack > y.Rack)
            {
                return 1;
            }
            return -1;
        }

        #endregion
    }
}
