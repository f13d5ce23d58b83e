/*
 * Maps a Tare2 row to four columns: description, account, number and a double tare value, the same
 * shape as Tare3.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Tare2
    {
        [Column("Tare2Description")] public string Description { get; set; }
        [Column("Tare2Acct")] public string Acct { get; set; }
        [Column("Tare2Number")] public string Number { get; set; }
        [Column("Tare2Tare")] public double Tare { get; set; }
    }
}
