/*
 * Records performed actions. ActionItem holds one action's type, caller, target, flags, and start
 * and end times stored as strings. ActionStatistics is a List of ActionItem that adds no behaviour
 * of its own.
 */
using System.Collections.Generic;

namespace CalvoVia.Project
{
    public class ActionItem
    {
        public int Nr { get; set; }
        public string ActionType { get; set; }
        public string Caller { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public bool Batch { get; set; }
        public string TargetName { get; set; }
        public string Item { get; set; }
        public string StringParam1 { get; set; }
        public string Text { get; set; }
        public bool Calc { get; set; }
    }
    /// <summary>
    /// Inherits all List members, so entries keep insertion order and may contain duplicates.
    /// </summary>
    public class ActionStatistics : List<ActionItem>
    {
        public ActionStatistics()
        {

        }

    }
}
