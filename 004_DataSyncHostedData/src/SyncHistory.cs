/*
 * Stored record of one sync run between a source and a destination, each identified by key and
 * name. The duration is persisted as JSON text in TimeTakenToSyncAsString, and TimeTakenToSync is
 * a JSON-ignored typed view over that text.
 */
using System;

namespace DataSyncHostedData
{
    public class SyncHistory
    {
        public SyncHistory()
        {
        }

        public Guid Id { get; set; }
        public string SourceKey { get; set; }
        public string SourceName { get; set; }
        public string DestKey { get; set; }
        public string DestName { get; set; }
        public int SyncGen { get; set; }
        public bool HasData { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public DateTimeOffset Added { get; set; }

        private TimeSpan timeTakenToSync;
        public string TimeTakenToSyncAsString { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public TimeSpan TimeTakenToSync
        {
            get
            {
                // Stored text takes priority over the cached field, so a record loaded with only
                // the string still yields its duration; for example "\"00:01:30\"" gives 90
                // seconds.
                if (!string.IsNullOrEmpty(TimeTakenToSyncAsString))
                {
                    timeTakenToSync = Newtonsoft.Json.JsonConvert.DeserializeObject<TimeSpan>(TimeTakenToSyncAsString);
                }

                return timeTakenToSync;
            }

            set
            {
                timeTakenToSync = value;
                // Keeps both forms in step; Json.NET writes a TimeSpan as a quoted string, which
                // the getter parses back.
                TimeTakenToSyncAsString = Newtonsoft.Json.JsonConvert.SerializeObject(timeTakenToSync);
            }
        }
    }
}
