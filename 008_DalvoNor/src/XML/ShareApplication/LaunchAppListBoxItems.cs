namespace DalvoNor.XML.ShareApplication
{
    /// <summary>
    /// One row of the top-apps list: its icon, name and store id.
    /// </summary>
    public class LaunchAppListBoxItems
    {
        public string LaunchAppIconPath { get; set; }
        public string LaunchAppName { get; set; }
        public string m_ID { get; set; }
    }
}
