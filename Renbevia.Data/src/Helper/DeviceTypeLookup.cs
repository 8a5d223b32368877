/*
 * Maps library item names to device types so a device can be created from its name alone. The
 * constructor walks the default library tree and registers each device's runtime type under its
 * item name. Lookups first rewrite a few old names, then return the type or a new instance, or
 * null when the name is unknown.
 */
using System;
using System.Collections.Generic;

namespace Renbevia.Data.Helper
{
    /// <summary>
    /// Allows the registration of user-defined device types.  This simplifies that process of importing "custom" devices
    /// created by the user who does not have his own executable.
    /// </summary>
    public class DeviceTypeLookup
    {
        private Dictionary<string, Type> devices_lookup = new Dictionary<string, Type>();

        public DeviceTypeLookup()
        {
            RegisterTypesInLibrary(Library.DefaultLibraries(true));
        }

        private void RegisterTypesInLibrary(Library library)
        {
            foreach (var item in library.Childrens)
            {
                // Nested libraries are walked recursively, so devices at any depth get registered.
                if (item is Library child_library)
                    RegisterTypesInLibrary(child_library);
                else if (item is Device device)
                    RegisterDeviceType(device);
            }
        }

        public Device? GetDeviceFromLibraryItemName(string item_name)
        {
            item_name = UpdateDeprecatedItemName(item_name);

            if (!devices_lookup.ContainsKey(item_name))
                return null;

            var type = devices_lookup[item_name];
            if (type is null)
                return null;

            // Activator needs a public parameterless constructor on the registered type and throws
            // if there is none.
            return (Device?)Activator.CreateInstance(type);
        }

        public static string UpdateDeprecatedItemName(string item_name)
        {
            // For example, "MOSFET" becomes "Ideal MOSFET"; any other name passes through
            // unchanged.
            if (item_name == "Diode" ||
                item_name == "IGBT" ||
                item_name == "MOSFET" ||
                item_name == "MOSFET with Diode" ||
                item_name == "Thyristor")
                item_name = "Ideal " + item_name;

            return item_name;
        }

        public Type? GetType(string item_name)
        {
            item_name = UpdateDeprecatedItemName(item_name);

            if (!devices_lookup.ContainsKey(item_name))
                return null;

            return devices_lookup[item_name];
        }

        public void RegisterDeviceType(Device device)
        {
            // The indexer overwrites, so a later device with the same item name replaces the
            // earlier type.
            devices_lookup[device.LibraryItemName] = device.GetType();
        }
    }
}
