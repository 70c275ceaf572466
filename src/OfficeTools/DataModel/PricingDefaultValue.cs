namespace Talrotro.OfficeTools.DataModel
{
    /// <summary>
    /// One on/off pricing adjustment of a history request; a null member of the request leaves it
    /// unset.
    /// </summary>
    public class PricingDefaultValue
    {
        #region Fields

        private readonly bool value;

        #endregion Fields

        #region Methods

        public PricingDefaultValue(bool value)
        {
            this.value = value;
        }

        /// <summary>
        /// The bool's text, "True" or "False".
        /// </summary>
        public override string ToString()
        {
            return this.value.ToString();
        }

        #endregion Methods
    }
}
