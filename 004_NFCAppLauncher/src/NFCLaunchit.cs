using System.Runtime.Serialization;

namespace NFCAppLauncher
{
    /// <summary>
    /// The DataContractAttribute is used to define parameters needed for the serializer to generate
    /// JSON code. The names must match the JSON exactly. The JSON looks like this.
    /// {
    /// "id":"#",
    /// "DataName":"The displayed name",
    /// "text":"NFC Data Text"
    /// }
    /// </summary>
    [DataContract]
    public class NFCLaunchit
    {
        /// <summary>
        /// The JSON names must match the server exactly, including the case difference between
        /// "DataName" and "id"/"text".
        /// </summary>
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [DataMember(Name = "DataName")]
        public string DataName { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }
    }
}
