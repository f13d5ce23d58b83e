/*
 * Maps a Tare1 row by column name, holding descriptive strings, tare and max weights as doubles,
 * expiry and set dates, an axle count, five numbered Code, Loads and Qty slots, two notes and five
 * user fields. GetUserField gives numbered access to the user fields only; the code slots and
 * notes still have to be read by property name.
 */
#region

using System;
using System.ComponentModel.DataAnnotations.Schema;

#endregion

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Tare1
    {
        [Column("Tare1Description")] public string Description { get; set; }
        [Column("Tare1Acct")] public string Acct { get; set; }
        [Column("Tare1Number")] public string Number { get; set; }
        [Column("Tare1Badge")] public string Badge { get; set; }
        [Column("Tare1License")] public string License { get; set; }
        /// <summary>
        /// TareExpires and TareSet are nullable, so a row without those dates maps to null rather
        /// than a default DateTime.
        /// </summary>
        [Column("Tare1TareExpires")] public DateTime? TareExpires { get; set; }
        [Column("Tare1TareSet")] public DateTime? TareSet { get; set; }
        [Column("Tare1Max")] public double Max { get; set; }
        [Column("Tare1Tare")] public double Tare { get; set; }
        [Column("Tare1Axles")] public short Axles { get; set; }
        [Column("Tare1PrefTicket")] public string PrefTicket { get; set; }
        /// <summary>
        /// Code, Loads and Qty repeat as five numbered sets told apart only by their numeric
        /// suffix, in both property and column names; Loads are shorts and Qty floats.
        /// </summary>
        [Column("Tare1Code1")] public string Code1 { get; set; }
        [Column("Tare1Loads1")] public short Loads1 { get; set; }
        [Column("Tare1Qty1")] public float Qty1 { get; set; }
        [Column("Tare1Code2")] public string Code2 { get; set; }
        [Column("Tare1Loads2")] public short Loads2 { get; set; }
        [Column("Tare1Qty2")] public float Qty2 { get; set; }
        [Column("Tare1Code3")] public string Code3 { get; set; }
        [Column("Tare1Loads3")] public short Loads3 { get; set; }
        [Column("Tare1Qty3")] public float Qty3 { get; set; }
        [Column("Tare1Code4")] public string Code4 { get; set; }
        [Column("Tare1Loads4")] public short Loads4 { get; set; }
        [Column("Tare1Qty4")] public float Qty4 { get; set; }
        [Column("Tare1Code5")] public string Code5 { get; set; }
        [Column("Tare1Loads5")] public short Loads5 { get; set; }
        [Column("Tare1Qty5")] public float Qty5 { get; set; }
        [Column("Tare1Type")] public short Type { get; set; }
        [Column("Tare1Note1")] public string Note1 { get; set; }
        [Column("Tare1Note2")] public string Note2 { get; set; }
        [Column("Tare1UserField1")] public string UserField1 { get; set; }
        [Column("Tare1UserField2")] public string UserField2 { get; set; }
        [Column("Tare1UserField3")] public string UserField3 { get; set; }
        [Column("Tare1UserField4")] public string UserField4 { get; set; }
        [Column("Tare1UserField5")] public string UserField5 { get; set; }

        /// <summary>
        /// Maps userFieldNum 1 to 5 onto UserField1 to UserField5; for example, GetUserField(4)
        /// returns UserField4. Zero, 6 or any other number returns null, which also matches a user
        /// field that is itself null.
        /// </summary>
        public string GetUserField(int userFieldNum)
        {
            switch(userFieldNum)
            {
                case 1:
                    return UserField1;
                case 2:
                    return UserField2;
                case 3:
                    return UserField3;
                case 4:
                    return UserField4;
                case 5:
                    return UserField5;
                default:
                    return null;
            }
        }
    }
}
