using System;
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    /// <summary>
    /// Base for stored servers and clients.
    /// </summary>
    public class Entity
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid AccessToken { get; set; }
        public DateTimeOffset LastUpdate { get; set; } = DateTimeOffset.Now;
        public string Version { get; set; } = "0.0.0.0";
    }
}
