/*
 * Orders pin positions for sorting. It compares type first, then pin number, slot, board, layer,
 * rack and system, and returns at the first field that differs.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    internal class PinPositionComparer : Comparer<IPinPosition>
    {

        public  override int Compare(IPinPosition x, IPinPosition y)
        {
            if (x == null && y == null)
                return 0;

            // Null positions sort after every non-null position, and two nulls compare equal.
            if (x == null)
                return 1;
            if (y == null)
                return -1;     
                // string.Compare here is culture-sensitive. For two "A" pins numbered 3 and 5, the
                // type tie passes on and the pin-number comparison gives a negative result.
                int result = string.Compare(x.Type, y.Type);
                if (result != 0)
                    return result;
                result = x.PinNumber.CompareTo(y.PinNumber);
                if (result != 0)
                    return result;
                result = x.Slot.CompareTo(y.Slot);
                if (result != 0)
                    return result;
                result = x.Board.CompareTo(y.Board);
                if (result != 0)
                    return result;
                result = x.Layer.CompareTo(y.Layer);
                if (result != 0)
                    return result;
                result = x.Rack.CompareTo(y.Rack);
                if (result != 0)
                    return result;
                result = x.System.CompareTo(y.System);
                if (result != 0)
                    return result;
                return 0;

        }
    }
}
