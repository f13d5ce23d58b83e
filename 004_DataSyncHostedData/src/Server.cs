/*
 * Entity subtype that adds the server's encrypted key and computer name.
 */
namespace DataSyncHostedData
{
    public class Server : Entity
    {
        public string EncryptedKey { get; set; }
        public string ComputerName { get; set; }
    }
}
