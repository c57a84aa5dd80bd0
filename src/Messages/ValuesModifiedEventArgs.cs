using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Messages
{
    /// <summary>The values of the data model that were modified, each with its old value.</summary>
    public class ValuesModifiedEventArgs : EventArgs
    {
        private readonly IDictionary<IValue, object> values;

        public ValuesModifiedEventArgs(IDictionary<IValue, object> values)
        {
            this.values = values;
        }

        public IDictionary<IValue, object> Values => values;
    }
}
