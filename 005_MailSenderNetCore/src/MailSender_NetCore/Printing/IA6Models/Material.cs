/*
 * Maps a material row to properties by column name, covering code, description, two subcategories,
 * inventory units, two factor values, flags and five user fields; it carries no logic.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Material
    {
        [Column("MatrlCode")] public string Code { get; set; }

        [Column("MatrlDescription")]
        public string Description { get; set; }

        [Column("MatrlSubCat1")] public string SubCat1 { get; set; }

        [Column("MatrlSubCat2")] public string SubCat2 { get; set; }

        [Column("MatrlInvUnits")]
        [Obsolete("Use InvUnitsUOM instead")]
        public short InvUnits { get; set; }

        /// <summary>
        /// The names cross over: Factor2 reads the low-point column and Factor1 the high-point
        /// column, so code that picks a column by property name must keep this pairing.
        /// </summary>
        [Column("MatrlLowPoint")] public float Factor2 { get; set; }

        [Column("MatrlHighPoint")] public float Factor1 { get; set; }

        [Column("MatrlCreditNote")] public string CreditNote { get; set; }

        [Column("MatrlOverrideEnable")] public bool OverrideEnable { get; set; }

        [Column("MatrlMix")] public bool Mix { get; set; }

        [Column("MatrlUserField1")] public string UserField1 { get; set; }

        [Column("MatrlUserField2")] public string UserField2 { get; set; }

        [Column("MatrlUserField3")] public string UserField3 { get; set; }

        [Column("MatrlUserField4")] public string UserField4 { get; set; }

        [Column("MatrlUserField5")] public string UserField5 { get; set; }

        [Column("MatrlUpdated")] public DateTime? Updated { get; set; }

        [Column("MatrlInactive")] public bool Inactive { get; set; }
    }
}
