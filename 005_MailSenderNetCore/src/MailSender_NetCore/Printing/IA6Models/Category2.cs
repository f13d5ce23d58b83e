/*
 * Same eleven properties as Category1, but every Column name uses the Cat2 prefix, so rows map
 * from a separate set of columns with no shared base class.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Category2
    {
        [Column("Cat2Code")]
        public string Code { get; set; }

        [Column("Cat2Description")]
        public string Description { get; set; }

        [Column("Cat2SubCat1")]
        public string SubCat1 { get; set; }

        [Column("Cat2SubCat2")]
        public string SubCat2 { get; set; }

        [Column("Cat2UserField1")]
        public string UserField1 { get; set; }

        [Column("Cat2UserField2")]
        public string UserField2 { get; set; }

        [Column("Cat2UserField3")]
        public string UserField3 { get; set; }

        [Column("Cat2UserField4")]
        public string UserField4 { get; set; }

        [Column("Cat2UserField5")]
        public string UserField5 { get; set; }

        /// <summary>
        /// Updated is nullable, so a missing value reads as null; Inactive defaults to false until
        /// set.
        /// </summary>
        [Column("Cat2Updated")]
        public DateTime? Updated { get; set; }

        [Column("Cat2Inactive")]
        public bool Inactive { get; set; }
    }
}
