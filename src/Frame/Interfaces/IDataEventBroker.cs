using torneTec.HostCoreServer.HWSystem.Messages;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    /// <summary>Receives modified values.</summary>
    public delegate void ValuesEventDelegate(ValuesModifiedEventArgs args);

    /// <summary>Hands modified values of the data model on to their receivers.</summary>
    public interface IDataEventBroker
    {
        void Init();
    }

    /// <summary>Restricts the values a receiver gets.</summary>
    public interface IDataEventConstraint
    {
    }

    /// <summary>Restricts the hardware objects a receiver gets values of.</summary>
    public interface IHardwareObjectConstraint
    {
    }

    /// <summary>Validates values of the data model.</summary>
    public interface IValidator
    {
    }
}
