/*
 * Marker attribute with no data, allowed once per field or property, not inherited.
 */
using System;


namespace Renbevia.Data;
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
public sealed class ObservableParameterAttribute : Attribute
{
    public ObservableParameterAttribute() { }
}
