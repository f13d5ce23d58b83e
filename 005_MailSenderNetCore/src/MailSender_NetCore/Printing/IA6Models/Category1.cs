/*
 * Plain data class for one row of the first category table; each property maps through a Column
 * attribute whose name carries the Cat1 prefix, and the class has no behavior beyond get and set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Category1
    {

        [Column("Cat1Code")]
        public string Code { get; set; }

        [Column("Cat1Description")]
        public string Description { get; set; }

        [Column("Cat1SubCat1")]
        public string SubCat1 { get; set; }

        [Column("Cat1SubCat2")]
        public string SubCat2 { get; set; }

        [Column("Cat1UserField1")]
        public string UserField1 { get; set; }

        [Column("Cat1UserField2")]
        public string UserField2 { get; set; }

        [Column("Cat1UserField3")]
        public string UserField3 { get; set; }

        [Column("Cat1UserField4")]
        public string UserField4 { get; set; }

        [Column("Cat1UserField5")]
        public string UserField5 { get; set; }

        /// <summary>
        /// Updated is nullable, so a missing value reads as null; Inactive is a plain bool and
        /// defaults to false.
        /// </summary>
        [Column("Cat1Updated")]
        public DateTime? Updated { get; set; }

        [Column("Cat1Inactive")]
        public bool Inactive { get; set; }
    }
}
