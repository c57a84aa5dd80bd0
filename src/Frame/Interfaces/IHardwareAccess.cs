using System;
using System.Collections;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>The access to the hardware.</summary>
    public interface IHardwareAccess
    {
        bool HardwareAccessDenied { get; }

        event EventHandler Disconnected;

        event EventHandler<ModulePositionsEventArgs> ConfigurationChanged;

        event EventHandler<HardwareBusyEventArgs> HardwareBusy;
    }

    /// <summary>Describes a memory of the hardware.</summary>
    public interface IHardwareDescription
    {
    }

    /// <summary>The positions of the devices that a hardware event concerns.</summary>
    public class ModulePositionsEventArgs : EventArgs, IEnumerable<ModulePosition>
    {
        private readonly ICollection<ModulePosition> positions;

        public ModulePositionsEventArgs(ICollection<ModulePosition> positions)
        {
            this.positions = positions;
        }

        public IEnumerator<ModulePosition> GetEnumerator()
        {
            return positions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return positions.GetEnumerator();
        }
    }

    /// <summary>Reports that the hardware is busy.</summary>
    public class HardwareBusyEventArgs : EventArgs
    {
    }
}
