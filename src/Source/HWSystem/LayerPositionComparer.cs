/*
 * Adds layer as the third sort key after system and rack. Whenever the base result is non-zero it
 * is returned unchanged, so only positions with equal system and rack are ordered by layer,
 * ascending.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class LayerPositionComparer : RackPositionComparer
    {
        #region IComparer<ModulePosition> Members

        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int state = base.Compare(x, y);
            if (state != 0)
            {
                return state;
            }

            if (x.Layer == y.Layer)
            {
                return 0;
            }
            else if (x.Layer > y.Layer)
            {
                return 1;
            }
            return -1;
        }	
	 #endregion
    }
}
