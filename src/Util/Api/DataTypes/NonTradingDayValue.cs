namespace Talrotro.Util.Api.DataTypes
{
    /// <summary>
    /// What a history shows on a day with no trading.
    /// </summary>
    public enum NonTradingDayValue
    {
        PreviousValue,
        NotAvailable
    }
}
