/*
 * Maps a tax authority row by column name and adds a percentage view of its rate; new instances
 * start with every Apply flag set to true.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class TaxAuth
    {
        
        /// <summary>
        /// These defaults hold only until values are assigned, so a mapper that sets the properties
        /// after construction replaces them with the row's values.
        /// </summary>
        public TaxAuth() {
            // Defaults
            ApplyAddedChg = true;
            ApplyFreight = true;
            ApplyRate1 = true;
            ApplyRate2 = true;
            ApplyRate3 = true;
            ApplyRate4 = true;
            ApplyRate5 = true;
        }

        [Column("AuthId")] public string Code { get; set; }

        [Column("AuthDescription")] public string Description { get; set; }

        [Column("AuthRate")] public float Rate { get; set; }

        /// <summary>
        /// Scales Rate by 100 in both directions and is excluded from mapping: a Rate of 0.07 reads
        /// as 7, and setting 7.5 stores 0.075, subject to float rounding.
        /// </summary>
        [NotMapped] public float RateAsPercentage
        {
            get => this.Rate * 100;
            set => this.Rate = value / 100;
        }

        [Column("AuthApplyAddedChg")] public bool ApplyAddedChg { get; set; }

        [Column("AuthApplyFreight")] public bool ApplyFreight { get; set; }

        [Column("AuthApplyRate1")] public bool ApplyRate1 { get; set; }

        [Column("AuthApplyRate2")] public bool ApplyRate2 { get; set; }

        [Column("AuthApplyRate3")] public bool ApplyRate3 { get; set; }

        [Column("AuthApplyRate4")] public bool ApplyRate4 { get; set; }

        [Column("AuthApplyRate5")] public bool ApplyRate5 { get; set; }

        [Column("AuthUpdated")] public System.DateTime? Updated { get; set; }
    }
}
