/*
 * Entity subtype that adds site, type and an AllowSync value kept as a string.
 */
using System;

namespace DataSyncHostedData
{
    public class Client : Entity
    {
        public string Site { get; set; }
        public string Type { get; set; }
        public string AllowSync { get; set; }
    }
}
