/*
 * A startup argument entry with an optional starter id, argument text, extra text, a priority and
 * detection restrictions.
 */
using System;
using System.Collections.Generic;

namespace Igloo.Core.Data.Database.Models
{
    public class TelvirixGameStartupArgument
    {
        public int? StarterId { get; set; }

        public String Arguments { get; set; }

        public String Other { get; set; }

        public int Priority { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<int> DetectionRestriction { get; set; } = new List<int>();
    }
}
