/*
 * One page of query results bound by data contract names: the paging counters, the rows as
 * name-to-value dictionaries, and the column descriptions.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    [DataContract]
    public class D365BCResultData
    {
        /// <summary>
        /// A new object starts at 0, counts as the last page, and holds empty row and column lists.
        /// </summary>
        public D365BCResultData()
        {
            Start = 0;
            Last = "Yes";
            Values = new List<Dictionary<string, string>>();
            Columns = new List<D365BCColumn>();
        }

        [DataMember(Name = "isLastPage")]
        public string Last { get; set; }

        /// <summary>
        /// True only when Last is "yes" in any letter case. Null, empty or any other text gives
        /// false.
        /// </summary>
        public bool IsLastPage
        {
            get
            {
                return !string.IsNullOrEmpty(Last) && Last.ToLower() == "yes";
            }
        }

        [DataMember(Name = "total")]
        public int Total { get; set; }

        [DataMember(Name = "size")]
        public int Size { get; set; }

        [DataMember(Name = "limit")]
        public int Limit { get; set; }

        [DataMember(Name = "start")]
        public int Start { get; set; }

        [DataMember(Name = "values")]
        public List<Dictionary<string, string>> Values { get; set; }

        [DataMember(Name = "columns")]
        public List<D365BCColumn> Columns { get; set; }
    }
}
