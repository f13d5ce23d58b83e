/*
 * Fourth copy of the category shape, with every Column name using the Cat4 prefix; the property
 * names match the other three category classes, so code can read them the same way.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Category4
    {
        [Column("Cat4Code")]
        public string Code { get; set; }

        [Column("Cat4Description")]
        public string Description { get; set; }

        [Column("Cat4SubCat1")]
        public string SubCat1 { get; set; }

        [Column("Cat4SubCat2")]
        public string SubCat2 { get; set; }

        [Column("Cat4UserField1")]
        public string UserField1 { get; set; }

        [Column("Cat4UserField2")]
        public string UserField2 { get; set; }

        [Column("Cat4UserField3")]
        public string UserField3 { get; set; }

        [Column("Cat4UserField4")]
        public string UserField4 { get; set; }

        [Column("Cat4UserField5")]
        public string UserField5 { get; set; }

        /// <summary>
        /// Updated is nullable, so a missing value reads as null; Inactive defaults to false until
        /// set.
        /// </summary>
        [Column("Cat4Updated")]
        public DateTime? Updated { get; set; }

        [Column("Cat4Inactive")]
        public bool Inactive { get; set; }
    }
}
