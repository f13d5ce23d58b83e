/*
 * Validated sync history entry keyed by source and destination Guids, with optional raw Data that
 * IgnoreDataMember leaves out of DataContract serialization. The duration follows the same pattern
 * as SyncHistory: the required string holds the JSON text, and TimeTakenToSync reads and writes
 * through it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DataSyncHostedData
{
    public class SyncHistoryModel
    {
        [Required]
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid SourceId { get; set; }
        public Guid DestId { get; set; }
        [Required]
        public int SyncGen { get; set; }
        [IgnoreDataMember]
        public byte[] Data { get; set; }
        /// <summary>
        /// HasData is a separate flag, and nothing here derives it from Data.
        /// </summary>
        public bool HasData { get; set; }
        [Required]
        public int Status { get; set; }
        [Required]
        public string Message { get; set; }
        [Required]
        public DateTimeOffset Added { get; set; } = DateTimeOffset.Now;

        private TimeSpan timeTakenToSync;
        /// <summary>
        /// Only the TimeTakenToSync setter fills this string, so a model whose duration was never
        /// set fails this Required check.
        /// </summary>
        [Required]
        public string TimeTakenToSyncAsString { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public TimeSpan TimeTakenToSync
        {
            get
            {
                // A null or empty string falls back to the cached field, which holds TimeSpan.Zero
                // when nothing has been set.
                if (!string.IsNullOrEmpty(TimeTakenToSyncAsString))
                {
                    timeTakenToSync = Newtonsoft.Json.JsonConvert.DeserializeObject<TimeSpan>(TimeTakenToSyncAsString);
                }

                return timeTakenToSync;
            }

            set
            {
                timeTakenToSync = value;
                TimeTakenToSyncAsString = Newtonsoft.Json.JsonConvert.SerializeObject(timeTakenToSync);
            }
        }
    }
}
