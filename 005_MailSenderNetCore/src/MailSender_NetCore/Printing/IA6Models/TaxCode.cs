/*
 * Maps a tax code row by column name with code, description, update time, sync counter and five
 * authority slots, Auth1 to Auth5, kept as plain strings; nothing here resolves them to TaxAuth
 * objects.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class TaxCode
    {
        [Column("TaxCode")] public string Code { get; set; }

        [Column("TaxDescription")] public string Description { get; set; }

        [Column("TaxUpdated")] public DateTime? Updated { get; set; }

        [Column("SyncGen")] public int SyncGen { get; set; }

        [Column("TaxAuth1")] public string Auth1 { get; set; }

        [Column("TaxAuth2")] public string Auth2 { get; set; }

        [Column("TaxAuth3")] public string Auth3 { get; set; }

        [Column("TaxAuth4")] public string Auth4 { get; set; }

        [Column("TaxAuth5")] public string Auth5 { get; set; }
    }
}
