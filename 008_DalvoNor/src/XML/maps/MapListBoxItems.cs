/*
 * Holds a parameter and value string pair as two auto-properties.
 */
namespace DalvoNor.XML.maps
{
    class MapListBoxItems
    {

        public string m_Parameter { get; set; }
        public string m_Value { get; set; }
    
    }
}
