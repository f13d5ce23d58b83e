/*
 * One sync rule made of a site, an item, an integer direction type and extra data.
 */
namespace DataSyncHostedData
{
    public class SyncConfig
    {
        public string Site { get; set; }
        public string Item { get; set; }
        public int DirType { get; set; }
        public string ExData { get; set; }
    }
}
