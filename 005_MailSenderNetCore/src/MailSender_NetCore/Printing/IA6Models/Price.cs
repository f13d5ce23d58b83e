/*
 * Maps a price row by column name, with code, description, five user fields, an update time and an
 * inactive flag; it carries no logic.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using BELLATIA.Common.DataValidationAttributes;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Price
    {
        [Column("PriceCode")] public string Code { get; set; }

        /// <summary>
        /// Required here resolves from BELLATIA.Common.DataValidationAttributes, since only the
        /// Schema namespace of System.ComponentModel.DataAnnotations is imported.
        /// </summary>
        [Column("PriceDescription")]
        [Required]
        public string Description { get; set; }

        [Column("PriceUserField1")] public string UserField1 { get; set; }

        [Column("PriceUserField2")] public string UserField2 { get; set; }

        [Column("PriceUserField3")] public string UserField3 { get; set; }

        [Column("PriceUserField4")] public string UserField4 { get; set; }

        [Column("PriceUserField5")] public string UserField5 { get; set; }

        [Column("PriceUpdated")] public DateTime? Updated { get; set; }

        [Column("PriceInactive")] public bool Inactive { get; set; }
    }
}
