/*
 * Plain data holders describing one required table: its name, the expected columns with type and
 * nullability, whether it is fixable, and its mismatch code.
 */
using System.Collections.Generic;

namespace Detection
{
    internal class TableColumnDefinition
    {
        public string name;
        public string type;
        public bool nullable;
    }

    internal class TableDescription
    {
        public string name;
        public bool fixable;
        public ReturnCode returnCode;
        public List<TableColumnDefinition> mandatoryColumns;
    }
}
