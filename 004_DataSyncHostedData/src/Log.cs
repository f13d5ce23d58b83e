/*
 * Log entry tied to an entity and timestamped when it is constructed.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    public class Log
    {
        [Required]
        public Guid EntityId { get; set; }
        [Required]
        public DateTimeOffset TimeUpdated { get; set; } = DateTimeOffset.Now;
        /// <summary>
        /// IgnoreDataMember keeps the raw bytes out of DataContract serialization.
        /// </summary>
        [IgnoreDataMember]
        public byte[] Data { get; set; }
    }
}
