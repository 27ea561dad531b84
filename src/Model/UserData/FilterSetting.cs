/*
 * Pairs a filter target type with a list of strings stored in ngList.
 */
using System.Collections.Generic;

namespace WTwitter.Model.UserData
{
    public class FilterSetting
    {
        public FilterTargetType Target { get; set; }

        public List<string> ngList { get; set; }
    }
}
