namespace Talrotro.Util
{
    /// <summary>
    /// The add-in's settings that change which options the formulas carry.
    /// </summary>
    public static class ApiRegistrySettings
    {
        #region Fields

        /// <summary>
        /// On: intraday raw tick formulas leave out the four price adjustment options.
        /// </summary>
        public static readonly RegistrySetting IsDisabledForBDHIntradayRawAdjustmentOptions =
            new RegistrySetting("IsDisabledForBDHIntradayRawAdjustmentOptions");

        #endregion Fields
    }
}
