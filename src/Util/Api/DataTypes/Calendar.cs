namespace Talrotro.Util.Api.DataTypes
{
    /// <summary>
    /// A trading calendar, known by its calendar code.
    /// </summary>
    public class Calendar
    {
        #region Fields

        public readonly string calendarCode;

        #endregion Fields

        #region Methods

        public Calendar(string calendarCode)
        {
            this.calendarCode = calendarCode;
        }

        #endregion Methods
    }
}
