/*
 * Reads a value through a dotted property path such as "Address.City" using reflection, handling
 * one segment per recursive call. Each call looks up the first segment on the given type, then
 * recurses on the rest using that property's value and declared type. A null object along the way,
 * or a segment that names no public property, yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BELLATIA.Common.Helpers
{
    public static class NestedPropertyValueFinder
    {
        public static object GetPropValue(string name, object obj, Type type)
        {
            if (obj == null)
            {
                return null;
            }

            List<string> parts = name.Split('.').ToList();
            string first = parts[0];

            var info = type.GetProperty(first);
            if (info == null)
            {
                return null;
            }

            if (name.IndexOf(".", StringComparison.Ordinal) > -1)
            {
                parts.Remove(first);
                string remainingParts = string.Join(".", parts);

                return GetPropValue(remainingParts, info.GetValue(obj, null), info.PropertyType);
            }
            return info.GetValue(obj, null);
        }
    }
}
