/*
 * Pairs a signal name with its pin position. Both are stored as given and never change.
 * CheckInvariant is marked Conditional("DEBUG"), so calls to it are removed when the DEBUG symbol
 * is not defined.
 */
using System.Diagnostics;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /* ==============================================================================\

						DESCRIPTION

					Synopsis:	Basic implementation of a Memento for
								I/O signals.

	\============================================================================== */


    internal class IOSignalMemento : IIOSignalMemento
    {
        #region fields
        readonly string name;
        readonly IPinPosition pin;
        #endregion

        #region construction
        internal IOSignalMemento(
            IPinPosition pin,
            string name)
        {
            // There is no null check, so Pin and Name return exactly what was passed.
            this.pin = pin;
            this.name = name;
        }
        #endregion

        #region IIOSignalMemento Members

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public IPinPosition Pin
        {
            get { return this.pin; }
        }


        #endregion

        [Conditional("DEBUG")]
        void CheckInvariant()
        {
        }
    }
}
