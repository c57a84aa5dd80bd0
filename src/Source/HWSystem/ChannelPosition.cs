namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Structure for identifying physical channel numbers
    /// </summary>
    internal struct ChannelPosition
    {
        /// <summary>
        /// Physical channel number
        /// </summary>
        private readonly uint channelOnSlot;
        /// <summary>
        /// Station
        /// </summary>
        private readonly uint slot;

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="slot">slot</param>
        /// <param name="channelOnSlot">physical channel number (a modul could have more than 1 channel)</param>
        internal ChannelPosition(uint slot, uint channelOnSlot)
        {
            this.slot = slot;
            this.channelOnSlot = channelOnSlot;
        }

        public override bool Equals(object obj)
        {
            if (obj != null && obj is ChannelPosition)
            {
                ChannelPosition p = (ChannelPosition)obj;
                return p.channelOnSlot == this.channelOnSlot && p.slot == this.slot;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Physical channel number
        /// </summary>
        internal uint ChannelOnSlot
        {
            get { return this.channelOnSlot; }
        }

        /// <summary>
        /// Station
        /// </summary>
        internal uint Slot
        {
            get { return this.slot; }
        }
    }
}
