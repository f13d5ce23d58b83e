/*
 * Attribute that tags enum members with an integer sort order, plus helpers that read the tag back
 * and list an enum's values in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace BELLATIA.Common.Helpers
{
    public class SortAttribute : Attribute
    {
        public SortAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; set; }

        public static SortAttribute GetSortOrder(Enum e)
        {
            return
                (SortAttribute)
                    Attribute.GetCustomAttribute(
                        e.GetType().GetField(Enum.GetName(e.GetType(), e)), typeof(SortAttribute));
        }

        /// <summary>
        /// Every member of T must carry a SortAttribute; otherwise GetSortOrder returns null and
        /// reading Order throws. Members with the same Order overwrite one another in the
        /// dictionary, so only the last one enumerated is returned.
        /// </summary>
        public static IEnumerable<T> SortEnum<T>() where T : struct, IComparable, IConvertible
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException("T must be an enum");

            var enumSortDict = new Dictionary<int, T>();
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                enumSortDict[GetSortOrder(value as Enum).Order] = value;
            }

            return enumSortDict.OrderBy(pair => pair.Key).Select(pair => pair.Value);
        }
    }
}
