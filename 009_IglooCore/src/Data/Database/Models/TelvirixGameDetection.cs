/*
 * One stored detection action: optional action id, argument string and priority.
 */
using System;

namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixGameDetection
    {
        public int? ActionId { get; set; }

        public String Arguments { get; set; }

        public int Priority { get; set; }
    }
}
