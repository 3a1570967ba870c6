namespace NFCToolkit
{
    /// <summary>
    /// One entry of the pages' pickers; each picker shows its own one of these names.
    /// </summary>
    public class ListPickerItems
    {
        public string DataTypeName { get; set; }
        public string SettingsName { get; set; }
        public string SysAppName { get; set; }
        public string extrasName { get; set; }
        public string profileName { get; set; }
    }
}
