/*
 * Maps a notification row by column name: string ID, integer type, source site, reference, message
 * text and nullable event and retry times, with no logic of its own.
 */
#region

using System;
using System.ComponentModel.DataAnnotations.Schema;

#endregion

namespace MailSender_NetCore.Printing.IA6Models
{
    public class Notification
    {
        [Column("ID")] public string ID { get; set; }
        [Column("NotificationType")] public int NotificationType { get; set; }
        [Column("SourceSite")] public string SourceSite { get; set; }
        [Column("Reference")] public string Reference { get; set; }
        [Column("Message")] public string Message { get; set; }
        [Column("EventTime")] public DateTime? EventTime { get; set; }
        [Column("RetryTime")] public DateTime? RetryTime { get; set; }
    }
}
