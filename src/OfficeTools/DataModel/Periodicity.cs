namespace Talrotro.OfficeTools.DataModel
{
    /// <summary>
    /// How often a history gives a value.
    /// </summary>
    public enum Periodicity
    {
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        SemiAnnually,
        Yearly
    }
}
