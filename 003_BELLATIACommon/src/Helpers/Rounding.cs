/*
 * Rounds decimal money amounts to a step size and truncates times to whole seconds.
 */
using System;

namespace BELLATIA.Common.Helpers
{
    public static class Rounding
    {
        /// <summary>
        /// Rounds value to a multiple of roundamount, where the direction applies to the signed
        /// number. A step of zero or less becomes 0.01. With a step of 0.05: 1.23 Nearest gives
        /// Floor(1.255 / 0.05) = 25, so 1.25; 1.21 Up gives Floor((1.21 + 0.04999…) / 0.05) = 25,
        /// so 1.25; and -1.21 Down gives -1.25.
        /// </summary>
        public static Decimal RoundMoney(Decimal value, Decimal roundamount, RoundingType roundtype)
        {
            // this has to be one number high that a truncation to work
            decimal addamount;
            decimal amount = roundamount;
            if (amount <= 0.0M)
            {
                amount = 0.01M;
            }

            if (value >= 0.0M)
            {
                if (roundtype == RoundingType.Nearest)
                {
                    addamount = amount / 2;
                }
                else if (roundtype == RoundingType.Up)
                {
                    // The tiny epsilon keeps an exact multiple from moving up a whole step, so
                    // 1.25 rounded Up stays 1.25.
                    addamount = amount - 0.000000000000000000001M;
                }
                else
                {
                    addamount = 0;
                }

                return Math.Floor((value + addamount) / amount) * amount;
            }
            else
            {
                // Negative values are rounded on their magnitude and then negated again, so Down
                // pushes the magnitude up and Up truncates it toward zero.
                if (roundtype == RoundingType.Nearest)
                {
                    addamount = amount / 2;
                }
                else if (roundtype == RoundingType.Down)
                {
                    addamount = amount - 0.000000000000000000001M;
                }
                else
                {
                    addamount = 0;
                }

                return -Math.Floor((-value + addamount) / amount) * amount;
            }
        }

        /// <summary>
        /// Drops the sub-second ticks, truncating rather than rounding, so 12:00:00.9 becomes
        /// 12:00:00.
        /// </summary>
        public static DateTime RoundTime(DateTime tm)
        {
            return tm.AddTicks(-tm.Ticks % TimeSpan.TicksPerSecond);
        }
    }
}
