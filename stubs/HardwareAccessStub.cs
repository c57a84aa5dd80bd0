// Stand-in for the RapidPro hardware access (IHardwareAccess), the connection to the hardware device
// that these machines lack. It is connected until told to disconnect, and raises the events the
// device would raise when a caller reports them.
using System;
using torneTec.HostCoreServer.HWSystem.Frame;

namespace torneTec.HostCoreServer.HWSystem.Stubs
{
    public class HardwareAccessStub : IHardwareAccess
    {
        private bool connected = true;

        public event EventHandler Disconnected;

        public event EventHandler<ModulePositionsEventArgs> ConfigurationChanged;

        public event EventHandler<HardwareBusyEventArgs> HardwareBusy;

        public bool HardwareAccessDenied => !connected;

        /// <summary>Reports that the configuration of the devices at <paramref name="positions"/> changed.</summary>
        public void ReportConfigurationChanged(params ModulePosition[] positions)
        {
            ConfigurationChanged?.Invoke(this, new ModulePositionsEventArgs(positions));
        }

        /// <summary>Reports that the hardware is busy.</summary>
        public void ReportBusy()
        {
            HardwareBusy?.Invoke(this, new HardwareBusyEventArgs());
        }

        /// <summary>Breaks the connection.</summary>
        public void Disconnect()
        {
            connected = false;
            Disconnected?.Invoke(this, EventArgs.Empty);
        }
    }
}
