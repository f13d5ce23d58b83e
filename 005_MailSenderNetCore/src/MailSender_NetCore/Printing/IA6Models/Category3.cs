/*
 * Same eleven properties as Category1 and Category2, with every Column name using the Cat3 prefix;
 * a change to one category class has to be repeated by hand in the others.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Category3
    {
        [Column("Cat3Code")]
        public string Code { get; set; }

        [Column("Cat3Description")]
        public string Description { get; set; }

        [Column("Cat3SubCat1")]
        public string SubCat1 { get; set; }

        [Column("Cat3SubCat2")]
        public string SubCat2 { get; set; }

        [Column("Cat3UserField1")]
        public string UserField1 { get; set; }

        [Column("Cat3UserField2")]
        public string UserField2 { get; set; }

        [Column("Cat3UserField3")]
        public string UserField3 { get; set; }

        [Column("Cat3UserField4")]
        public string UserField4 { get; set; }

        [Column("Cat3UserField5")]
        public string UserField5 { get; set; }

        /// <summary>
        /// Updated is nullable, so a missing value reads as null; Inactive defaults to false until
        /// set.
        /// </summary>
        [Column("Cat3Updated")]
        public DateTime? Updated { get; set; }

        [Column("Cat3Inactive")]
        public bool Inactive { get; set; }
    }
}
