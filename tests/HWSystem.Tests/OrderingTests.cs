/*
 * Checks the order defined by ModulePositionComparer and PinPositionComparer, and PinInfo
 * equality. Module positions are listed in strictly rising order, and each neighbouring pair is
 * compared both ways. PS and SC at the same numbers compare equal, while CON sorts before IONode
 * at the same numbers. Pins are expected to order by module, then signal type, then pin number,
 * with null after any pin. Comparing and hashing pins ignores the module's sixth field, the
 * signal's first field and the fixed flag.
 */
using torneTec.HostCoreServer.HWSystem.Frame;
using Xunit;

namespace torneTec.HostCoreServer.HWSystem.Tests
{
    public class OrderingTests
    {
        [Fact]
        public void PositionsAndPinsAreOrderedByTheirFields()
        {
            var modules = new ModulePositionComparer();
            var ordered = new[]
            {
                new ModulePosition(1, 0, 0, 0, 0, 0, "System"), new ModulePosition(1, 1, 0, 0, 0, 0, "Rack"),
                new ModulePosition(1, 1, 1, 0, 0, 0, "Board"), new ModulePosition(1, 1, 1, 1, 0, 0, "Board"),
                new ModulePosition(1, 1, 1, 1, 2, 0, "CON"), new ModulePosition(1, 1, 1, 1, 2, 5, "CON"),
                new ModulePosition(1, 1, 1, 1, 2, 5, "IONode"), new ModulePosition(2, 0, 0, 0, 0, 0, "System")
            };
            // Checks each neighbouring pair in both directions, so the comparer must be
            // antisymmetric all along the list.
            for (var i = 1; i < ordered.Length; i++)
            {
                Assert.True(modules.Compare(ordered[i - 1], ordered[i]) < 0);
                Assert.True(modules.Compare(ordered[i], ordered[i - 1]) > 0);
            }
            Assert.Equal(0, modules.Compare(new ModulePosition(1, 1, 0, 0, 2, 5, "PS"), new ModulePosition(1, 1, 0, 0, 2, 5, "SC")));

            var pins = new PinPositionComparer();
            var module = new ModulePosition(1, 1, 0, 0, 2, 5, "SC");
            var pin = new PinInfo(module, new SignalPosition(0, 2, "ADC"));
            // A DAC pin 1 sorts after an ADC pin 2, so the signal type outranks the pin number.
            Assert.True(pins.Compare(pin, new PinInfo(module, new SignalPosition(0, 1, "DAC"))) < 0);
            Assert.True(pins.Compare(pin, new PinInfo(module, new SignalPosition(0, 3, "ADC"))) < 0);
            Assert.True(pins.Compare(pin, new PinInfo(new ModulePosition(1, 1, 0, 0, 3, 5, "SC"), new SignalPosition(0, 2, "ADC"))) < 0);
            // Null sorts after any pin.
            Assert.True(pins.Compare(null, pin) > 0);

            // Differs from pin only in the module's sixth field (9 against 5) and the signal's
            // first field (7 against 0), both expected to be ignored.
            var sameFields = new PinInfo(new ModulePosition(1, 1, 0, 0, 2, 9, "SC"), new SignalPosition(7, 2, "ADC"));
            Assert.Equal(0, pins.Compare(pin, sameFields));
            Assert.True(pin.Equals(sameFields) && pin.Equals(PinInfo.CopyWithNewFixed(pin, false)));
            Assert.Equal(pin.GetHashCode(), sameFields.GetHashCode());
        }
    }
}
