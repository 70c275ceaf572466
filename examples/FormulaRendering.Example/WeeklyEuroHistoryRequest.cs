/*
 * A fixed end-of-day history request that the example hands to the history formula builder. The
 * dates are eight-digit year, month, day text, the currency is euros and the periodicity is
 * weekly. Every other member returns null.
 */
using Talrotro.Excel.FormulaRendering;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Api.DataTypes;

namespace FormulaRendering.Example
{
    /// <summary>
    /// An end-of-day history request for 2024, weekly and in euros; every other option is unset.
    /// </summary>
    public class WeeklyEuroHistoryRequest : IEndOfDayHistoryData
    {
        public string StartDate { get { return "20240101"; } }
        public string EndDate { get { return "20241231"; } }
        /// <summary>
        /// A new Currency is created on each read, so two reads never give the same instance.
        /// </summary>
        public Currency Currency { get { return new Currency("EUR"); } }
        /// <summary>
        /// Qualified in full because, inside this class, the bare name Periodicity binds to this
        /// property, not to the enum.
        /// </summary>
        public Periodicity? Periodicity { get { return Talrotro.OfficeTools.DataModel.Periodicity.Weekly; } }
        public Calendar Calendar { get { return null; } }
        public DateFormat? DateFormat { get { return null; } }
        public bool? LayoutFieldsVertically { get { return null; } }
        public bool? ShowDateTime { get { return null; } }
        public bool? ReverseChronological { get { return null; } }
        public bool? QuoteGPA { get { return null; } }
        public bool? ShowYield { get { return null; } }
        public DisplayNonTradingDays? NonTradingDays { get { return null; } }
        public object NonTradingDayFiller { get { return null; } }
        /// <summary>
        /// All four pricing adjustments are null here, as are the scaling factor and the point
        /// count below.
        /// </summary>
        public PricingDefaultValue DPDF { get { return null; } }
        public PricingDefaultValue CSHNormal { get { return null; } }
        public PricingDefaultValue CSHAbnormal { get { return null; } }
        public PricingDefaultValue CAPCHG { get { return null; } }
        public ScalingFactor ScalingFactor { get { return null; } }
        public int? Points { get { return null; } }
    }
}
