/*
 * Constraint that matches exactly one hardware object, using that object's Equals.
 */
namespace torneTec.HostCoreServer.HWSystem.Frame
{
  internal class HardwareObjectConstraint : IHardwareObjectConstraint
  {
    private readonly IHardwareObject hardwareObject;

    public HardwareObjectConstraint(IHardwareObject hardwareObject)
    {
      this.hardwareObject = hardwareObject;
    }

    public bool Match(IHardwareObject obj)
    {
      return hardwareObject.Equals(obj);
    }

    public bool Match(IHardwareObjectConstraint constraint)
    {
      // Any HardwareObjectConstraint matches, whichever object it wraps; other constraint types do
      // not.
      return constraint is HardwareObjectConstraint;
    }
  }
}
