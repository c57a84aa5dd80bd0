using System;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>
    /// Event handler method for generic configuration changed event.
    /// </summary>
    /// <param name="sender">Originator.</param>
    /// <param name="configurationEventArgs">Type of change information.</param>
    public delegate void TopologyChangedEventHandler(object sender, TopologyEventArgs configurationEventArgs);
}
