using System;
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    public class EntityModel
    {
        [Required]
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>
        /// A Guid is never null, so Required cannot reject Guid.Empty here.
        /// </summary>
        [Required]
        public Guid AccessToken { get; set; }
        [Required]
        public DateTimeOffset LastUpdate { get; set; } = DateTimeOffset.Now;
        [Required]
        public string Version { get; set; } = "1.0.0.0";
    }
}
