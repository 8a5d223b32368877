/*
 * Holds a parameter as its user-entered string and lets each subclass turn that string into a
 * typed value through TryParseValue. Values given as T or object are formatted with the invariant
 * culture, so 0.5 becomes "0.5" regardless of locale.
 */
using org.mariuszgromada.math.mxparser;
using Renbevia.Drawing;
using System;

namespace Renbevia.Data
{
    public abstract class Parameter<T> : ParameterBase
    {
        public Parameter () { }

        public Parameter(T value) : this()
        {
            UserValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public Parameter(string value) : this()
        {
            UserValue = value;
        }

        public abstract bool TryParseValue (out T value, Expression parser = null);
        public void Set(string value)
        {
            UserValue = value;
        }

        public void Set(object value)
        {
            UserValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns whatever TryParseValue leaves in value, ignoring whether parsing succeeded.
        /// </summary>
        public T Get()
        {
            TryParseValue(out T value);
            return value;
        }

        /// <summary>
        /// Compares the parsed value with p2. A string that does not parse never equals any value,
        /// so != then returns true.
        /// </summary>
        public static bool operator ==(Parameter<T> p1, T p2)
        {
            if (!p1.TryParseValue(out T Value))
            {
                return false;
            }
            return Value.Equals(p2);
        }

        public static bool operator !=(Parameter<T> p1, T p2)
        {
            return !(p1 == p2);
        }

        public static bool operator ==(T p2, Parameter<T> p1)
        {
            return p1 == p2;
        }

        public static bool operator !=(T p2, Parameter<T> p1)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Equality between two parameters compares the raw strings, so "1k" and "1000" differ even
        /// when they parse alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Parameter<T> p && UserValue == p.UserValue;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(UserValue);
        }

        public override string ToString()
        {
            return UserValue;
        }
    }
}
