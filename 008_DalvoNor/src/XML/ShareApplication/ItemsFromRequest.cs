/*
 * Plain data holder with six get/set properties, each backed by its own private field: name,
 * publisher, id, image path and price as strings, and rating as a double.
 */
using DalvoNor.Resources;

namespace DalvoNor.XML.ShareApplication
{
    class ItemsFromRequest
    {
        private string m_name;
        public string m_Name { get { return m_name; } set { m_name = value; } }

        private string m_publisher;
        public string m_Publisher { get { return m_publisher; } set { m_publisher = value; } }

        private string m_id;
        public string m_ID { get { return m_id; } set { m_id = value; } }

        private double m_raiting;
        public double m_Raiting { get { return m_raiting; } set { m_raiting = value; } }

        private string m_imagePath;
        public string m_ImagePath { get { return m_imagePath; } set { m_imagePath = value; } }

        private string m_price;
        public string m_Price { get { return m_price; } set { m_price = value; } }
    }
}
