using System.Globalization;

namespace Talrotro.OfficeTools.DataModel
{
    /// <summary>
    /// The factor a history's values are scaled by.
    /// </summary>
    public class ScalingFactor
    {
        #region Fields

        private readonly double factor;

        #endregion Fields

        #region Methods

        public ScalingFactor(double factor)
        {
            this.factor = factor;
        }

        /// <summary>
        /// The factor's text with a point as decimal separator, whatever the user's locale.
        /// </summary>
        public string CultureInvariantStringValue
        {
            get { return this.factor.ToString(CultureInfo.InvariantCulture); }
        }

        #endregion Methods
    }
}
