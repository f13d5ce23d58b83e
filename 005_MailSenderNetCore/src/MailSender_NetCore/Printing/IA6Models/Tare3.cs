/*
 * Maps a Tare3 row to the same four fields as Tare2, differing only in the Tare3 column prefix.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Tare3
    {
        [Column("Tare3Description")] public string Description { get; set; }
        [Column("Tare3Acct")] public string Acct { get; set; }
        [Column("Tare3Number")] public string Number { get; set; }
        [Column("Tare3Tare")] public double Tare { get; set; }
    }
}
