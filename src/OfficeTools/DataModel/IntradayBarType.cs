namespace Talrotro.OfficeTools.DataModel
{
    /// <summary>
    /// Which events intraday bars are built from.
    /// </summary>
    public enum IntradayBarType
    {
        Trade,
        Bid,
        Ask
    }
}
