/*
 * Holds the channel mementos of one I/O component together with a channel count. Both are stored
 * as given with no checks, so channels may be null. ChannelCount reports the passed count rather
 * than counting the sequence.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /* ==============================================================================\

						DESCRIPTION

					Synopsis:	Basic implementation of a Memento for
								I/O components.

	\============================================================================== */


    internal class IOComponentMemento : IIOComponentMemento
    {
        #region fields
        /// <summary>
        /// Kept by reference, so a deferred sequence is re-evaluated on each enumeration of
        /// Channels.
        /// </summary>
        readonly IEnumerable<IIOChannelMemento> channels;
        readonly int count;
        #endregion

        #region construction
        internal IOComponentMemento(
            IEnumerable<IIOChannelMemento> channels,
            int count)
        {
            this.channels = channels;
            this.count = count;
        }
        #endregion

        #region IIOComponentMemento Members

        public int ChannelCount
        {
            get
            {
                return this.count;
            }
        }

        public IEnumerable<IIOChannelMemento> Channels
        {
            get { return this.channels; }
        }

        #endregion
    }
}
