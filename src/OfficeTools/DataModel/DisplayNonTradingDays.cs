namespace Talrotro.OfficeTools.DataModel
{
    /// <summary>
    /// Which days a history shows.
    /// </summary>
    public enum DisplayNonTradingDays
    {
        Weekdays,
        AllCalendarDays,
        ActiveDaysOnly
    }
}
