/*
 * Declares the topology with its hardware access, lookup by module position and reading and
 * writing of mounting parameters, along with the racks, boards, connectors and modules placed in
 * it. Connectors and modules add signals by position, optionally with a name or inventory data.
 * Modules first add channels, and each channel creates its own signals.
 */
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>The hardware topology of a system.</summary>
    public interface ITopology
    {
        IHardwareAccess HardwareAccess { get; }

        IHardwareObject GetHWObject(ModulePosition pos);

        void WriteMountingParameters();

        void ReadMountingParameters();
    }

    /// <summary>A board.</summary>
    public interface IBoard : IHardwareObject
    {
    }

    /// <summary>A rack.</summary>
    public interface IRack : IHardwareObject
    {
    }

    /// <summary>A connector with its pins.</summary>
    public interface IConnector : IHardwareObject
    {
        IList<IConnectorPin> Pins { get; }

        void AddSignal(IConnectorPin signal);

        IConnectorPin AddSignal(SignalPosition position);

        IConnectorPin AddSignal(SignalPosition position, IDictionary<string, object> inventoryData);

        /// <summary>
        /// Program names connector pins "X1" and "X2" through the name-and-position overload and
        /// connects module signals to them.
        /// </summary>
        IConnectorPin AddSignal(string name, SignalPosition position, IDictionary<string, object> inventoryData);

        IConnectorPin AddSignal(string name, SignalPosition position);

        IConnectorPinCreator GetConnectorPinCreator();
    }

    /// <summary>Creates connector pins.</summary>
    public interface IConnectorPinCreator
    {
    }

    /// <summary>A PS/SC module with channels and signals.</summary>
    public interface IHWModule : IHardwareObject, IHWModuleCreator
    {
        IList<IConnectorPin> Pins { get; }

        IList<IHWChannel> Channels { get; }

        IList<IHWSignal> Signals { get; }

        IHWChannel GetHWChannel(uint channelNo);
    }

    /// <summary>Creates the channels and signals of a module.</summary>
    public interface IHWModuleCreator
    {
        IHWModuleCreator GetBuilder();

        /// <summary>
        /// Returns the channel's signal creator, so a signal can be added right after the channel,
        /// as Program does with AddChannel(channel, 2).AddSignal(...).
        /// </summary>
        IHWSignalCreator AddChannel(uint channelNo, uint slot);

        IHWSignal AddSignal(SignalPosition position);

        IHWSignal AddSignal(SignalPosition position, IDictionary<string, object> inventoryData);
    }

    /// <summary>Reads and writes mounting parameters.</summary>
    public interface IMountingHWAccess
    {
        void ReadMountingParameters();

        void WriteMountingParameters();
    }
}
