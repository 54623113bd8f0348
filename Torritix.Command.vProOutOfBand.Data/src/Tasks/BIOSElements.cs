/*
 * Holds one BIOS attribute as settable properties with no logic of their own; every value, bounds,
 * lengths and flags included, is a string, so callers parse it where needed.
 */
using System.Data.Linq.Mapping;
using Torritix.CommonFramework.Logging;
using System.Collections;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class BIOSElements
    {
        public string AttributeName { get; set; }
        public string CurrentValue { get; set; }
        public string DefaultValue { get; set; }
        public string InstanceID { get; set; }
        public string IsreadOnly { get; set; }
        public string LowerBound { get; set; }
        public string ScalarIncrement { get; set; }
        public string UpperBound { get; set; }
        public string IsSet { get; set; }
        public string MaxLength { get; set; }
        public string MinLength { get; set; }
        public string PasswordEncodign { get; set; }
        public string PendingValues { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new object reports no possible values rather than null;
        /// the setter can still replace it, null included.
        /// </summary>
        private ArrayList possibleValues=new ArrayList();
        public System.Collections.ArrayList PossibleValues {
            get { return possibleValues; }
            set { possibleValues = value; }
        }
}
}
