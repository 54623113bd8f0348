/*
 * Pairs a BIOS attribute name with either one string value or a BIOSElements object, depending on
 * which constructor is used. The properties simply read and write their backing fields.
 */
using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class BIOSAttribute
    {
        private string attributeName;
        private string attributeValue;

        /// <summary>
        /// Starts as a new BIOSElements instance, so BiosElementsValues is not null even after the
        /// string-valued constructor.
        /// </summary>
        private BIOSElements biosElementsValues = new BIOSElements();

        /// <summary>
        /// Leaves BiosElementsValues at its default instance.
        /// </summary>
        public BIOSAttribute(string attributeName, string attributeValue)
        {
            AttributeName = attributeName;
            AttributeValue = attributeValue;
        }

        /// <summary>
        /// Leaves AttributeValue null, so a reader has to know which form it was given.
        /// </summary>
        public BIOSAttribute(string attributeName, BIOSElements biosElements)
        {
            AttributeName = attributeName;
            BiosElementsValues = biosElements;
        }

        /// <summary>
        /// Attribute name Ex: SerialPortAttribute
        /// </summary>
        public string AttributeName
        {
            set { attributeName = value; }
            get { return attributeName; }
        }

        /// <summary>
        /// Attribute Value Ex: SerialCom1
        /// </summary>
        public string AttributeValue
        {
            set { attributeValue = value; }
            get { return attributeValue; }
        }

        /// <summary>
        /// BIOS Elements Values
        /// </summary>
        public BIOSElements BiosElementsValues
        {
            set { biosElementsValues = value; }
            get { return biosElementsValues; }
        } 
    }
}
