/*
 * Orders module positions by system, then rack, then layer, then board, each ascending. Board is
 * compared only when the inherited comparison returns 0, so (1,2,0,5) sorts after (1,2,0,3).
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class BoardPositionComparer : LayerPositionComparer
    {
        #region IComparer<ModulePosition> Members

        public override int Compare(ModulePosition x, ModulePosition y)
        {
            int state = base.Compare(x, y);
            if (state != 0)
            {
                return state;
            }
            if (x.Board < y.Board)
            {
                return -1;
            }
            else if (x.Board > y.Board)
            {
                return 1;
            }
            return 0;
        }

        #endregion
    }
}
