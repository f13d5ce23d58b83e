/*
 * Pairs an entity Id with its sync configuration text, stamped with the construction time by
 * default.
 */
using System;

namespace DataSyncHostedData
{
    public class EntitySyncConfigsModel
    {
        public Guid EntityId { get; set; }
        public string Configs { get; set; }
        public DateTimeOffset LastUpdate { get; set; } = DateTimeOffset.Now;
    }
}
