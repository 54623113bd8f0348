/*
 * Defines the classes that XmlSerializer maps to a BIOS attribute configuration document. The root
 * element carries a schemaVersion attribute and a flat run of biosAttribute elements. Each
 * attribute gives a category, name, display name and input type, plus optional limits: a text
 * length, a numeric range with a step, or a list of allowed values. Every class here is plain data
 * with no logic.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using Torritix.CommonFramework.Utilities.XML;

namespace Torritix.Command.vProOutOfBand.GUI
{
    /// <summary>
    /// Class to serialize the BIOS attribute configuration XML.
    /// </summary>
    [XmlRoot("biosAttributeConfig")]
    public class BiosAttributeConfigXml : XmlSerialized
    {
        [XmlAttribute("schemaVersion")]
        public string SchemaVersion{get; set;}
        
        /// <summary>
        /// XmlElement on a list writes and reads each item as a repeated biosAttribute element
        /// directly under the root, with no wrapping list element.
        /// </summary>
        [XmlElement("biosAttribute")]
        public List<BiosAttribute> BiosAttributes { get; set; }
    }

    public class BiosAttribute
    {
        public BiosAttribute()
        {
            // XmlSerializer builds the object through this constructor and then sets only the
            // elements it finds, so an attribute with no category element stays General.
            Category = BiosCategoryType.General;
        }

        [XmlElement("category")]
        public BiosCategoryType Category { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("displayName")]
        public string DisplayName { get; set; }
       
        [XmlElement("inputType")]
        public BiosInputType InputType { get; set; }

        [XmlElement("valueLength")]
        public ValueLength ValueLength { get; set; }

        [XmlElement("valueRange")]
        public ValueRange ValueRange { get; set; }

        [XmlElement("possibleValues")]
        public BiosAttributeValueList BiosAttributePossibleValues { get; set; }
    }

    public class ValueLength
    {
        [XmlElement("min")]
        public int Min { get; set; }

        [XmlElement("max")]
        public int Max { get; set; }
    }

    public class ValueRange
    {
        public ValueRange()
        {
            // These defaults hold whenever the XML leaves out the matching element: range 0 to
            // int.MaxValue, step 1.
            Min = 0;
            Max = int.MaxValue;
            Step = 1;
            // Min is assigned first, so the default value starts at 0.
            DefaultValue = Min;
        }

        [XmlAttribute("default")]
        public int DefaultValue { get; set; }

        [XmlElement("min")]
        public int Min { get; set; }

        [XmlElement("max")]
        public int Max { get; set; }

        [XmlElement("step")]
        public int Step { get; set; }
    }

    public class BiosAttributeValueList
    {
        /// <summary>
        /// Inside possibleValues, each choice is a repeated value element.
        /// </summary>
        [XmlElement("value")]
        public List<BiosAttributeValue> Value { get; set; }
    }
    
    public class BiosAttributeValue 
    {
        /// <summary>
        /// Comes from the default attribute on a value element; when that attribute is absent it
        /// stays false.
        /// </summary>
        [XmlAttribute("default")]
        public bool IsDefault { get; set; }

        [XmlElement("display")]
        public string Display { get; set; }

        [XmlElement("bios")]
        public string Bios { get; set; }
    }
}
