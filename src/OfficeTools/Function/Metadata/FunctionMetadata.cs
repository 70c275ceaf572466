using System.Collections.Generic;

namespace Talrotro.OfficeTools.Function.Metadata
{
    /// <summary>
    /// Maps a function's standard option keys, and their values, to the short forms its formulas
    /// show. Each function gives its own key table; the value table is the same for all.
    /// </summary>
    public abstract class FunctionMetadata
    {
        #region Fields

        private static readonly Dictionary<string, string> DISPLAY_VALUES = new Dictionary<string, string>
        {
            { bool.TrueString, "Y" }, { bool.FalseString, "N" },
            { "Daily", "D" }, { "Weekly", "W" }, { "Monthly", "M" }, { "Quarterly", "Q" },
            { "SemiAnnually", "S" }, { "Yearly", "Y" },
            { "Month", "D" }, { "ExcelSerialDate", "D" }, { "DATE_IN_SAME_COLUMN", "D" },
            { "Year", "P" }, { "BOTH_PERIOD_ON_NEW_LINE", "P" },
            { "YearMonth", "B" }, { "BOTH_DATE_ON_NEW_LINE", "B" },
            { "Weekdays", "W" }, { "AllCalendarDays", "C" }, { "ActiveDaysOnly", "T" },
            { "PreviousValue", "P" }, { "NotAvailable", "N" }, { "{blank}", "B" },
            { "Trade", "T" }, { "Bid", "B" }, { "Ask", "A" }
        };

        private readonly Dictionary<string, string> displayKeys;

        #endregion Fields

        #region Methods

        protected FunctionMetadata(Dictionary<string, string> displayKeys)
        {
            this.displayKeys = displayKeys;
        }

        /// <summary>
        /// A known key becomes its display key, and then its value, when known, its display value;
        /// e.g. Periodicity and Weekly give Per and W. An unknown key leaves both as they are.
        /// </summary>
        public void MapStandardKeyValueToDisplay(ref string key, ref string value)
        {
            string displayKey;
            if (key == null || !this.displayKeys.TryGetValue(key, out displayKey))
            {
                return;
            }

            key = displayKey;
            string displayValue;
            if (value != null && DISPLAY_VALUES.TryGetValue(value, out displayValue))
            {
                value = displayValue;
            }
        }

        #endregion Methods
    }
}
