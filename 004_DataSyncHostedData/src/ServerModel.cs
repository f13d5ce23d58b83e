/*
 * Validated server input requiring the encrypted key and computer name on top of EntityModel.
 */
using System.ComponentModel.DataAnnotations;

namespace DataSyncHostedData
{
    public class ServerModel : EntityModel
    {
        [Required]
        public string EncryptedKey { get; set; }
        [Required]
        public string ComputerName { get; set; }
    }
}
