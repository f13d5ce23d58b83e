/*
 * Stored notification addressed by destination key and name, carrying payload text, a type and a
 * Handled flag.
 */
using System;

namespace DataSyncHostedData
{
    public class Notification
    {
        public Guid Id { get; set; }
        public string DestKey { get; set; }
        public string DestName { get; set; }
        public string Data { get; set; }
        public DateTimeOffset CreationTime { get; set; }
        public string Type { get; set; }
        public bool Handled { get; set; }
    }
}
