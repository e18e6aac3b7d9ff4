/*
 * Holds a loaded staging schema and its tables, together with the lookups used to test a code
 * against a table. IsCellValueValid walks the rows and matches the primary column exactly. For
 * tables flagged with ranges, it also matches through IsCellValueRange, which splits a low-high
 * cell at its first dash.
 */
using System.Collections.Generic;
using System.Linq;

namespace TNM8_Staging
{
    public class Schema
    {
        public Algorithm algorithm;
        public string ID;
        public string Title;
        public string ChapterNumber;
        public List<DataItem> SSDIs = new List<DataItem>();
        public List<DataItem> RequiredDataItemsForStaging = new List<DataItem>();
        public List<SchemaTable> Tables = new List<SchemaTable>();
    }

    public class SchemaTableColumn
    {
        public string Title;
        public int IsDescription;
        public DataItem Item;
    }

    public class SchemaTable
    {
        public int _internalIndex;
        public int _parentInternalIndex;
        public Algorithm _algorithm;
        public string ID;
        public string Title;
        public string DefaultValue;
        public DataItem dataItem;
        /// <summary>
        /// Index into each Data row of the cell that codes are matched against.
        /// </summary>
        public int PrimaryColumn;
        public int isSSDI;
        public int hasRanges;
        public List<string> Notes = new List<string>();
        public List<SchemaTableColumn> Columns = new List<SchemaTableColumn>();
        public List<List<string>> Data = new List<List<string>>();

        public bool IsCellValueValid(string code)
        {
            if (string.IsNullOrEmpty(code))
                return false;

            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i][PrimaryColumn] == code)
                    return true;

                int rangeType;
                string low, high;
                // Range ends are compared ordinally and only at equal length. For "000-100", "050"
                // lies between the ends and passes, "101" is past the high end, and "05" fails on
                // length even though it sorts between them.
                if (hasRanges != 0 && IsCellValueRange(i, out rangeType, out low, out high)
                    && low.Length == code.Length && high.Length == code.Length
                    && string.CompareOrdinal(low, code) <= 0 && string.CompareOrdinal(code, high) <= 0)
                    return true;
            }

            return false;
        }

        public bool IsCellValueRange(int i, out int rangeType, out string low, out string high)
        {
            // The outs are set first so they hold 0 and empty strings whenever false is returned.
            rangeType = 0;
            low = "";
            high = "";

            if (i < 0 || i >= Data.Count)
                return false;

            string cell = Data[i][PrimaryColumn] ?? "";
            int dash = cell.IndexOf('-');
            // A dash at the start or the end leaves no low or high part. Only the first dash
            // splits, so "A1-A9" gives low "A1" and high "A9".
            if (dash <= 0 || dash == cell.Length - 1)
                return false;

            low = cell.Substring(0, dash);
            high = cell.Substring(dash + 1);
            // Type 1 means both ends are all ASCII digits, and type 2 covers any other text, such
            // as "A1".
            rangeType = low.All(char.IsAsciiDigit) && high.All(char.IsAsciiDigit) ? 1 : 2;
            return true;
        }
    }
}
