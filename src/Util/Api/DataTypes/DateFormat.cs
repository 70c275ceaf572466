namespace Talrotro.Util.Api.DataTypes
{
    /// <summary>
    /// How history dates are shown: Month gives a Date column, Year a Period column and YearMonth
    /// both. The other names are the same three slots under the spellings some layouts use; Excel
    /// serial dates sit in the Date slot.
    /// </summary>
    public enum DateFormat
    {
        Month,
        Year,
        YearMonth,
        ExcelSerialDate = Month,
        DATE_IN_SAME_COLUMN = Month,
        BOTH_PERIOD_ON_NEW_LINE = Year,
        BOTH_DATE_ON_NEW_LINE = YearMonth
    }
}
