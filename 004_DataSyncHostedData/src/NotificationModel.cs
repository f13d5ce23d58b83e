/*
 * Validated notification form; unlike Notification it targets a destination by Guid, and it fills
 * Id and CreationTime automatically on construction.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    public class NotificationModel
    {
        [Required]
        public Guid Id { get; set; } = Guid.NewGuid();
        [Required]
        public Guid DestId { get; set; }
        [Required]
        public DateTimeOffset CreationTime { get; set; } = DateTimeOffset.Now;
        public string Data { get; set; }
        [Required]
        public string Type { get; set; }
        public bool Handled { get; set; }
    }
}
