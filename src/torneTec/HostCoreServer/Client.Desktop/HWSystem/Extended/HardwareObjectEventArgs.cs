/*
 * Event data naming one hardware object and its changed values. Each value is a Difference that
 * pairs the parameter with its previous value, and EventWatch fills these from a modification
 * message.
 */
using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
  public class HardwareObjectEventArgs : EventArgs
  {
    private readonly IHardwareObject hardwareObject;
    private readonly IEnumerable<Difference> changedValues;

    public HardwareObjectEventArgs(IHardwareObject hardwareObject, IEnumerable<Difference> changedValues)
    {
      this.hardwareObject = hardwareObject;
      this.changedValues = changedValues;
    }

    public IHardwareObject HardwareObject
    {
      get { return hardwareObject; }
    }

    public IEnumerable<Difference> ChangedValues
    {
      get { return changedValues; }
    }

    /// <summary>
    /// Immutable pair of a changed parameter and the value held in OldValue; no new value is kept.
    /// </summary>
    public class Difference
    {
      private readonly IValue parameter;
      private readonly object oldValue;

      public Difference(IValue parameter, object oldValue)
      {
        this.parameter = parameter;
        this.oldValue = oldValue;
      }

      public IValue Parameter
      {
        get { return parameter; }
      }

      public object OldValue
      {
        get { return oldValue; }
      }
    }
  }
}
