/*
 * Pairs a fixed name with a value that SetValue can replace; DataModelNode.AddValue creates it.
 */
using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>A named value of the "DataModel" storage.</summary>
    [Serializable]
    internal class DataModelValue : IValue
    {
        private readonly string name;
        private object value;

        internal DataModelValue(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name => name;

        public object Value => value;

        /// <summary>
        /// A clone of the owning node has its own value holder, so this change does not reach it.
        /// </summary>
        public void SetValue(object o)
        {
            value = o;
        }
    }
}
