/*
 * Base for signals that carry a pin position, a channel number, an inventory dictionary and a list
 * of logically connected signals. Connections are made through Add, which links both sides, and
 * are read back as array copies through Connected.
 */
using System;
using System.Collections.Generic;
using torneTec.Hcs.HWSystem.Services;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// The standard Pin Implementation.
    /// Can be logically connected with other IPins
    /// </summary>
	public abstract class StandardSignal : IInternalSignal
	{
		/// <summary>
		/// Constructor with empty inventory data
		/// </summary>
		/// <param name="position">pin position</param>
		/// <param name="channelNo">channel number</param>
		internal StandardSignal(IPinPosition position,uint channelNo)
            : this(position,channelNo, new Dictionary<string, object>())
		{

		}


        private readonly List<IInternalSignal> connectedSignals = new List<IInternalSignal>();

		internal StandardSignal(IPinPosition position,uint channelNo, IDictionary<string, object> inventoryData) 
		{
			this.pinPosition = position;
			this.channelNo = channelNo;
            // A caller's dictionary is kept as the same object, so later changes to it show up
            // here; null becomes an empty dictionary.
            if (inventoryData != null)
            {
                this.inventoryData = inventoryData;
            }
            else
            {
                this.inventoryData = new Dictionary<string, object>();
            }
		}

        #region IPin メンバ


        public IPinPosition Pin
        {
            get
            {
                return this.pinPosition;
            }
        }

		public string Type
		{
			get
			{
			    return this.pinPosition.Type;
			}
		}

        public ISignal[] Connected
        {
            get
            {
                // Returns a copy, so callers cannot change the connection list.
                return this.connectedSignals.ToArray();
            }
        }

        public void Add(ISignal signal1, bool isFixed)
        {
            IInternalSignal signal = signal1 as IInternalSignal;

            // Self-links and signals that do not implement IInternalSignal are ignored.
            if (this == signal || signal == null)
            {
                return;
            }
            
            if (!this.connectedSignals.Contains(signal))
            {
                if (!isFixed)
                {
                    // A non-fixed connection replaces this signal's pin position with a copy whose
                    // fixed flag is false.
                    pinPosition = PinInfo.CopyWithNewFixed(pinPosition, isFixed);
                }
                // Recording the link before calling back is what ends the recursion. A.Add(B)
                // stores B and calls B.Add(A), which stores A and calls A.Add(B), which finds B
                // already present and returns.
                this.connectedSignals.Add(signal);
                signal.Add(this, isFixed);
            }
        }

        public void Add(ISignal signal)
        {
            this.Add(signal, true);
        }

        public abstract string Name
        {
            get;
        }


        private IPinPosition pinPosition;

        private  uint channelNo;


        public uint ChannelNo
        {
            get
            {
                return this.channelNo;
            }
        }
        #endregion

        #region IInventoryInfo メンバ


        private const int ChannelCount = 8;
        private readonly IDictionary<string, object> inventoryData;

        public object GetInventoryData(string name)
        {
            object result;
            // A missing key yields null instead of throwing.
            inventoryData.TryGetValue(name, out result);
            return result;

        }

        #endregion

        #region IEnumerable<KeyValuePair<string,object>> メンバ

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return this.inventoryData.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.inventoryData.GetEnumerator();
        }

        #endregion

        #region IUpdateInventory メンバ

        public void Update(string key, object value)
        {
            // Removing then adding inserts a new key or replaces an existing value.
            this.inventoryData.Remove( key );
            this.inventoryData.Add( key, value );
        }

        #endregion

        #region IInternalSignal メンバ

        public void ClearConnected()
        {
            // Clears only this side; signals that listed this one keep their entries.
            this.connectedSignals.Clear();
        }

        #endregion
    }
}
