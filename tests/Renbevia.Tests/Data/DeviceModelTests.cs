/*
 * Sweeps every concrete Device subclass that has a public parameterless constructor, leaving
 * Subcircuit out. Each writable parameter property is replaced by an altered clone, and the device
 * is moved and rotated. The test then checks that every shape points back to the device and every
 * pin lies on or inside the footprint. Two further tests cover change notification and the
 * Editable hook on DiscretePID, and pin-count copying on FMUExport.
 */
using System.ComponentModel;
using Renbevia.Data;
using Renbevia.Data.Model.Control.Discrete;
using Renbevia.Data.Model.Control.FMI;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class DeviceModelTests
    {
        /// <summary>
        /// Sorting by full name gives the theory cases a stable order.
        /// </summary>
        public static IEnumerable<object[]> DeviceTypes() =>
            typeof(Device).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(Device)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && t != typeof(Subcircuit))
                .OrderBy(t => t.FullName)
                .Select(t => new object[] { t });

        [Theory]
        [MemberData(nameof(DeviceTypes))]
        public void EveryDeviceConstructsTakesNewParametersAndKeepsItsPinsOnItsBox(Type type)
        {
            var device = (Device)Activator.CreateInstance(type);
            // Only settable, non-indexed properties whose type is a ParameterBase are replaced.
            foreach (var property in type.GetProperties().Where(p => typeof(ParameterBase).IsAssignableFrom(p.PropertyType) && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                // Cloning and then appending a space sends a new object with a changed value
                // through each setter.
                var copy = (ParameterBase)((ParameterBase)property.GetValue(device)).Clone();
                copy.UserValue += " ";
                property.SetValue(device, copy);
            }
            // The device is moved to (10,20) with a 90 degree rotation and one flag set, so pins
            // have to follow a turned layout.
            device.Move((10, 20), 90, true);
            Assert.NotNull(device.Shapes);
            Assert.All(device.Shapes, shape => Assert.Same(device, shape.Device));
            var box = device.Footprint;
            // The bounds are inclusive, and the message names the pin that fell outside the box.
            Assert.All(device.Pins, pin => Assert.True(
                pin.Position.X >= box.Left && pin.Position.X <= box.Right && pin.Position.Y >= box.Top && pin.Position.Y <= box.Bottom,
                $"{pin.Name} at {pin.Position} is off {box}"));
        }

        [Fact]
        public void AGeneratedParameterPropertyReportsValueChangesAndCallsTheHook()
        {
            var pid = new DiscretePID();
            var changed = new List<string>();
            ((INotifyPropertyChanged)pid).PropertyChanged += (_, e) => changed.Add(e.PropertyName);

            pid.Kp.UserValue = "2";
            Assert.Contains(nameof(DiscretePID.Kp), changed);

            // Switching to BackCalculation makes Kb editable. Assigning a whole new NoAntiWindup
            // parameter turns it off again, so the hook runs both on a value change and on a
            // property assignment.
            pid.IntegrationMethod.UserValue = ((int)PIDIntegrationMethodType.BackCalculation).ToString();
            Assert.Contains(nameof(DiscretePID.IntegrationMethod), changed);
            Assert.True(pid.Kb.Editable);
            pid.IntegrationMethod = new PIDIntegrationMethodParameter((int)PIDIntegrationMethodType.NoAntiWindup);
            Assert.False(pid.Kb.Editable);
        }

        [Fact]
        public void ACopyTakesThePinCountsAndKeepsItsOwnParameters()
        {
            var original = new FMUExport();
            original.NumberOfFMUInputs.UserValue = "3";
            var copy = new FMUExport();
            // Only the pin count is taken over. A later change to the copy's input count leaves
            // the original's value and pins as they were.
            copy.SetSameNumberOfPins(original);
            int pins = original.Pins.Count;
            Assert.Equal(pins, copy.Pins.Count);

            copy.NumberOfFMUInputs.UserValue = "1";
            Assert.Equal("3", original.NumberOfFMUInputs.UserValue);
            Assert.Equal(pins, original.Pins.Count);
        }
    }
}
