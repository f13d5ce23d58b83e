/*
 * Flat record of a server's identity, encrypted key, computer name and client count; LastUpdate
 * starts at DateTimeOffset.MinValue until it is assigned.
 */
using System;

namespace DataSyncHostedData.Admin
{
    public class ServerRecent
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string EncryptedKey { get; set; }
        public string ComputerName { get; set; }
        public int DSHClientCount { get; set; }
        public DateTimeOffset LastUpdate { get; set; } = DateTimeOffset.MinValue;
    }
}
