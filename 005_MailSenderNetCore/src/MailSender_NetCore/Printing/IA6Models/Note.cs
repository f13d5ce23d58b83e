/*
 * Holds twenty-three numbered note strings, a note date and a sync counter from one row, and
 * GetNote lets callers fetch a note by number instead of naming the property. The index is
 * one-based and maps straight onto the matching NoteN property, while NoteDate and SyncGen are not
 * reachable through it.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Note
    {
        [Column("Note1")] public string Note1 { get; set; }

        [Column("Note2")] public string Note2 { get; set; }

        [Column("Note3")] public string Note3 { get; set; }

        [Column("Note4")] public string Note4 { get; set; }

        [Column("NoteDate")] public DateTime? NoteDate { get; set; }

        [Column("Note5")] public string Note5 { get; set; }

        [Column("Note6")] public string Note6 { get; set; }

        [Column("Note7")] public string Note7 { get; set; }

        [Column("Note8")] public string Note8 { get; set; }

        [Column("Note9")] public string Note9 { get; set; }

        [Column("Note10")] public string Note10 { get; set; }

        [Column("Note11")] public string Note11 { get; set; }

        [Column("Note12")] public string Note12 { get; set; }

        [Column("Note13")] public string Note13 { get; set; }

        [Column("Note14")] public string Note14 { get; set; }

        [Column("Note15")] public string Note15 { get; set; }

        [Column("Note16")] public string Note16 { get; set; }

        [Column("Note17")] public string Note17 { get; set; }

        [Column("Note18")] public string Note18 { get; set; }

        [Column("Note19")] public string Note19 { get; set; }

        [Column("Note20")] public string Note20 { get; set; }

        [Column("Note21")] public string Note21 { get; set; }

        [Column("Note22")] public string Note22 { get; set; }

        [Column("Note23")] public string Note23 { get; set; }

        /// <summary>
        /// SyncGen maps to a column named plainly SyncGen, the same column name JobItem and TaxCode
        /// use.
        /// </summary>
        [Column("SyncGen")] public int SyncGen { get; set; }

        /// <summary>
        /// Returns the note for a one-based index from 1 to 23, so GetNote(5) returns Note5 even
        /// though NoteDate sits between Note4 and Note5 in the declarations.
        /// </summary>
        public string GetNote(int iIndex)
        {
            switch (iIndex)
            {
                case 1:
                    return this.Note1;
                case 2:
                    return this.Note2;
                case 3:
                    return this.Note3;
                case 4:
                    return this.Note4;
                case 5:
                    return this.Note5;
                case 6:
                    return this.Note6;
                case 7:
                    return this.Note7;
                case 8:
                    return this.Note8;
                case 9:
                    return this.Note9;
                case 10:
                    return this.Note10;
                case 11:
                    return this.Note11;
                case 12:
                    return this.Note12;
                case 13:
                    return this.Note13;
                case 14:
                    return this.Note14;
                case 15:
                    return this.Note15;
                case 16:
                    return this.Note16;
                case 17:
                    return this.Note17;
                case 18:
                    return this.Note18;
                case 19:
                    return this.Note19;
                case 20:
                    return this.Note20;
                case 21:
                    return this.Note21;
                case 22:
                    return this.Note22;
                case 23:
                    return this.Note23;
                // Zero, negative numbers and anything above 23 all return null, the same result as
                // a valid index whose note is null, so a caller cannot tell the two cases apart
                // from the return value.
                default:
                    return null;
            }
        }
    }
}
