namespace Talrotro.Util.Api.DataTypes
{
    /// <summary>
    /// A currency, known by its ISO code such as EUR.
    /// </summary>
    public class Currency
    {
        #region Fields

        private readonly string isoCode;

        #endregion Fields

        #region Methods

        public Currency(string isoCode)
        {
            this.isoCode = isoCode;
        }

        public string IsoCode
        {
            get { return this.isoCode; }
        }

        #endregion Methods
    }
}
