using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CatapultAttack_Win
{
    /// <summary>
    /// Custom properties by name, read from and written to level XML as
    /// &lt;Property Name="..." Type="string|bool|Item" Description="..."&gt;value&lt;/Property&gt;.
    /// An Item value is read as the item's name; RestoreItemAssociations swaps in the item itself.
    /// </summary>
    public class SerializableDictionary : Dictionary<string, CustomProperty>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;

            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                CustomProperty property = new CustomProperty();
                property.name = reader.GetAttribute("Name");
                property.description = reader.GetAttribute("Description");

                string type = reader.GetAttribute("Type");
                if (type == "bool")
                {
                    property.type = typeof(bool);
                    property.value = reader.ReadElementContentAsBoolean();
                }
                else
                {
                    // A string, or for an Item the name of the item, restored later.
                    property.type = (type == "Item") ? typeof(Item) : typeof(string);
                    property.value = reader.ReadElementContentAsString();
                }

                this[property.name] = property;
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (CustomProperty property in Values)
            {
                string type = "string";
                string value = property.value as string;
                if (property.type == typeof(bool))
                {
                    type = "bool";
                    value = XmlConvert.ToString((bool)property.value);
                }
                else if (property.type == typeof(Item))
                {
                    type = "Item";
                    Item item = property.value as Item;
                    if (item != null)
                        value = item.Name;
                }

                writer.WriteStartElement("Property");
                writer.WriteAttributeString("Name", property.name);
                writer.WriteAttributeString("Type", type);
                writer.WriteAttributeString("Description", property.description);
                writer.WriteString(value);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Replaces the name held by each Item property with the item of that name in the level,
        /// or null when the level has none.
        /// </summary>
        public void RestoreItemAssociations(Level level)
        {
            foreach (CustomProperty property in Values)
            {
                if (property.type == typeof(Item) && property.value is string)
                    property.value = level.getItemByName((string)property.value);
            }
        }
    }
}
