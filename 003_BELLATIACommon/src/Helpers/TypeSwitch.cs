/*
 * Dispatches on the runtime type of a value through a fluent chain. On wraps the value, and each
 * Case runs its action only if no earlier case matched and the value is assignable to TTarget.
 * Default runs only when nothing matched.
 */
using System;

namespace BELLATIA.Common.Helpers
{
    /// <summary>
    /// Replacement to the Visual Basic Typeswitch. 
    /// This will not work for Interfaces, since interfaces don't derive.
    /// </summary>
    public static class TypeSwitch
    {
        public static Switch<TSource> On<TSource>(TSource value)
        {
            return new Switch<TSource>(value);
        }

        public class Switch<TSource>
        {
            private readonly TSource value;
            private bool handled;

            internal Switch(TSource value)
            {
                this.value = value;
            }

            public Switch<TSource> Case<TTarget>(Action<TTarget> action)
                where TTarget : TSource
            {
                if (!this.handled)
                {
                    // Because the value's own runtime type is tested, a base-class case listed
                    // before a derived one also captures derived values. A null value throws here.
                    if (typeof(TTarget).IsAssignableFrom(this.value.GetType()))
                    {
                        action((TTarget)(object)this.value);
                        this.handled = true;
                    }
                }

                return this;
            }

            public void Default(Action<TSource> action)
            {
                if (!this.handled)
                {
                    action(this.value);
                }
            }
        }
    }
}
