/*
 * Validated input shape for a client, inheriting EntityModel's defaults and requiring the owning
 * ServerId plus the Site, Type and AllowSync strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    public class ClientModel : EntityModel
    {
        [Required]
        public Guid ServerId { get; set; }
        [Required]
        public string Site { get; set; }
        [Required]
        public string Type { get; set; }
        [Required]
        public string AllowSync { get; set; }
    }
}
