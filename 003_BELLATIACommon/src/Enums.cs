namespace BELLATIA.Common
{
    /// <summary>
    /// How an account pays: cash at the scale, or on an invoice.
    /// </summary>
    public enum PaymentTerms
    {
        Cash,
        Invoice
    }

    /// <summary>
    /// When an invoice falls due.
    /// </summary>
    public enum DueDate
    {
        EndOfTheMonth,
        DayOfTheMonth,
        DaysFromTransaction
    }

    /// <summary>
    /// The direction of a transaction; a backwards one is stored as a negative unit.
    /// </summary>
    public enum Direction
    {
        Forwards,
        Backwards
    }

    /// <summary>
    /// Whether the site receives or pays for a transaction; stored as "R" or "P".
    /// </summary>
    public enum RcvPay
    {
        Receive,
        Pay
    }

    /// <summary>
    /// The transaction flags, each the character stored in TransFlag.
    /// </summary>
    public enum Flag
    {
        Void = 'V'
    }

    /// <summary>
    /// How a transaction was paid, as stored in TransPayMethod.
    /// </summary>
    public enum PaymentMethod
    {
        Cash,
        Check,
        Charge
    }

    public static class Enums
    {
        /// <summary>
        /// The text a RcvPay is stored as: "R" for Receive, "P" for Pay.
        /// </summary>
        public static string AsString(RcvPay value)
        {
            return value == RcvPay.Pay ? "P" : "R";
        }
    }
}
