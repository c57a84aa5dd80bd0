/*
 * Wraps one hardware object and, when Subscribe is called with a modification message, raises
 * Changed carrying that object and one Difference for each entry in the message's Values.
 */
using System;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Messages;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
  internal class EventWatch
  {
    private readonly IHardwareObject hardwareObject;
    private event EventHandler<HardwareObjectEventArgs> changed;

    public EventWatch(IHardwareObject hardwareObject)
    {
      this.hardwareObject = hardwareObject;
    }

    public event EventHandler<HardwareObjectEventArgs> Changed
    {
      add { changed += value; }
      remove { changed -= value; }
    }

    public void Subscribe(ValuesModifiedEventArgs args)
    {
      if (changed != null)
      {
        // Nothing is raised without handlers; each key/value pair becomes a Difference's Parameter
        // and OldValue.
        changed(this, new HardwareObjectEventArgs(hardwareObject, args.Values.Select(x => new HardwareObjectEventArgs.Difference(x.Key, x.Value)).ToArray()));
      }
    }
  }
}
