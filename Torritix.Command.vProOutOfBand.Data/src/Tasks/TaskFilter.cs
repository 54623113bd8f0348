/*
 * Collects filter conditions keyed by filter type, one value per type, and renders them for
 * logging.
 */
using System.Collections.Generic;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class TaskFilter
    {
        public IDictionary<Tasks.FilterType, object> Filter { get; set; }


        public TaskFilter()
        {
            this.Filter = new Dictionary<Tasks.FilterType, object>();
        }

        public TaskFilter(Tasks.FilterType filterType, object filterValue)
        {
            this.Filter = new Dictionary<Tasks.FilterType, object>();
            this.Filter.Add(filterType, filterValue);
        }


        /// <summary>
        /// With the default dictionary, adding a filter type that is already present throws
        /// ArgumentException instead of replacing its value.
        /// </summary>
        public void AddFilter(Tasks.FilterType filterType, object filterValue)
        {
            this.Filter.Add(filterType, filterValue);
        }

        public override string ToString()
        {
            string value = string.Empty;
            int nElem = 0;
            foreach (FilterType filterType in Filter.Keys)
            {
                // The post-increment puts a comma before every entry except the first, so two
                // filters render as CLASS_BEGIN + "A: x, B: y" + CLASS_END.
                if (nElem++ > 0)
                {
                    value += ", ";
                }
                value = value + filterType.ToString() + ": " + Filter[filterType];
            }

            return Log.CLASS_BEGIN + value + Log.CLASS_END;
        }
    }
}
