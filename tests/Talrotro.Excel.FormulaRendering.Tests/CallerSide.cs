/*
 * Supplies the objects the formula renderers take from their caller in these tests: a field that
 * is only a mnemonic, a resolver that puts the report at A1 and turns block offsets into sheet
 * addresses, an override list that answers both override interfaces, and property bags for each
 * request shape. Sheet.Lay flattens a finished layout into one map from address to value, so a
 * test can compare a whole sheet at once. ParseCell lets a key-value builder tell cell references
 * from literal text. The request classes carry no logic and are only read.
 */
using System;
using System.Collections.Generic;
using Talrotro.Excel.FormulaRendering;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

// What the add-in hands in, in a few lines each, as the tests' caller: a field, the root
// resolver, override lookups and the request shapes.
namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class Field : IField
    {
        public Field(string mnemonic)
        {
            this.Mnemonic = mnemonic;
        }

        public string Mnemonic { get; private set; }
    }

    /// <summary>
    /// The report sits at A1; a column's name has its row fixed, a row's name its column.
    /// </summary>
    public class Sheet : IReferenceResolver
    {
        public static readonly string[] Securities = { "IBM US Equity", "MSFT US Equity" };
        public static readonly IField[] Fields = { new Field("PX_LAST"), new Field("VOLUME") };

        /// <summary>
        /// Builds the anchor first and then moves it, so the dollar marks survive the offset. With
        /// only fromRowName, offset (0, 1) turns "$A1" into "$A2"; with only fromColName, offset
        /// (1, 0) turns "A$1" into "B$1". These are the two references a labelled data-point
        /// formula uses.
        /// </summary>
        public string Resolve(Offset offset, bool fromColName, bool fromRowName)
        {
            string anchor = (fromRowName ? "$" : "") + "A" + (fromColName ? "$" : "") + "1";
            return new ExcelAddress(anchor, false).OffsetBy(offset.col, offset.row).ToString();
        }

        /// <summary>
        /// Both corners take the same flags, so both ends of a range are fixed alike; with both
        /// flags set, corners (3, 0) and (4, 0) give "$D$1:$E$1".
        /// </summary>
        public string ResolveRange(Offset topLeft, Offset bottomRight, bool fromColName, bool fromRowName)
        {
            return Resolve(topLeft, fromColName, fromRowName) + ":" + Resolve(bottomRight, fromColName, fromRowName);
        }

        /// <summary>
        /// Every non-empty cell of the report by its sheet address.
        /// </summary>
        public static Dictionary<string, object> Lay(IReportLayout layout)
        {
            // Keys are sheet addresses, so two blocks writing the same cell make Dictionary.Add
            // throw ArgumentException rather than one value replacing the other.
            var cells = new Dictionary<string, object>();
            for (int index = 0; index < layout.Count; index++)
            {
                Offset topLeft = layout.TopLeft(index);
                IReportData table = layout.Values(index);
                for (int row = 0; row < table.Rows; row++)
                {
                    for (int column = 0; column < table.Columns; column++)
                    {
                        object cell = table[column, row];
                        // Null cells and cells whose text is empty are left out, so the expected
                        // maps list only written cells.
                        if (cell != null && cell.ToString() != "")
                        {
                            // A cell's place is its block's top-left plus its column and row
                            // inside the block, counted from A1; a block at column 12 puts its
                            // first cell in M1.
                            cells.Add(new ExcelAddress("A1", false).OffsetBy(topLeft.col + column, topLeft.row + row).ToString(), cell);
                        }
                    }
                }
            }
            return cells;
        }

        /// <summary>
        /// Has the shape the key-value builder takes for telling addresses apart. Text the
        /// ExcelAddress constructor rejects with FormatException, such as "USD", comes back false
        /// with a null address, while "$C$9" parses. Other exceptions are not caught.
        /// </summary>
        public static bool ParseCell(string text, out ExcelAddress address)
        {
            try
            {
                address = new ExcelAddress(text, false);
                return true;
            }
            catch (FormatException)
            {
                address = null;
                return false;
            }
        }
    }

    /// <summary>
    /// The same overrides for every reactive field, in the order given.
    /// </summary>
    public class Overrides : IOverrideLookup, IOverrideData
    {
        /// <summary>
        /// A list rather than a dictionary, so the overrides keep the order they were given in, and
        /// that order reaches the formulas and header columns.
        /// </summary>
        private readonly List<KeyValuePair<IField, string>> pairs = new List<KeyValuePair<IField, string>>();

        public Overrides(params string[] mnemonicValuePairs)
        {
            // Reads the arguments two at a time as mnemonic then value; an odd count makes the
            // last read run past the end and throw IndexOutOfRangeException.
            for (int i = 0; i < mnemonicValuePairs.Length; i += 2)
            {
                pairs.Add(new KeyValuePair<IField, string>(new Field(mnemonicValuePairs[i]), mnemonicValuePairs[i + 1]));
            }
        }

        public IField[] Overridden
        {
            get { return pairs.ConvertAll(pair => pair.Key).ToArray(); }
        }

        public string this[IField overridden]
        {
            // Find matches with ==, which compares references on an interface type. Only the Field
            // objects handed out by Overridden find their value; another Field with the same
            // mnemonic gets the default pair and so null.
            get { return pairs.Find(pair => pair.Key == overridden).Value; }
        }

        /// <summary>
        /// The reactive field is ignored, which is what gives every field the same overrides.
        /// </summary>
        public IField[] GetOverriddenFields(IField reactive)
        {
            return Overridden;
        }

        public string GetOverride(IField reactive, IField overridden)
        {
            return this[overridden];
        }
    }

    /// <summary>
    /// In the dataset tests, true adds "Aggr=Y" to the bds formula and an unset value adds no
    /// aggregation argument.
    /// </summary>
    public class DatasetRequest : IDatasetData
    {
        public bool? Aggregate { get; set; }
    }

    public class StudyPoint : ITADataPoint
    {
        public string StudyType { get; set; }
        public string[] StudyInputFields { get; set; }
    }

    /// <summary>
    /// One object serves both history interfaces, so the same settings can be passed as either;
    /// unset properties stay null or default.
    /// </summary>
    public class EndOfDayRequest : IEndOfDayHistoryData, ITAEndOfDayHistoryData
    {
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string StudyType { get; set; }
        public string[] StudyInputFields { get; set; }
        public Currency Currency { get; set; }
        public Calendar Calendar { get; set; }
        public DateFormat? DateFormat { get; set; }
        public bool? LayoutFieldsVertically { get; set; }
        public bool? ShowDateTime { get; set; }
        public bool? ReverseChronological { get; set; }
        public bool? QuoteGPA { get; set; }
        public bool? ShowYield { get; set; }
        public DisplayNonTradingDays? NonTradingDays { get; set; }
        public Periodicity? Periodicity { get; set; }
        public object NonTradingDayFiller { get; set; }
        public PricingDefaultValue DPDF { get; set; }
        public PricingDefaultValue CSHNormal { get; set; }
        public PricingDefaultValue CSHAbnormal { get; set; }
        public PricingDefaultValue CAPCHG { get; set; }
        public ScalingFactor ScalingFactor { get; set; }
        public int? Points { get; set; }
    }

    public class BEstRequest : IEndOfDayBEstHistoryData
    {
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public Currency Currency { get; set; }
        public string EQY_FUND_CRNCY { get; set; }
        public string BEST_CONSOLIDATED_OVERRIDE { get; set; }
        public string BEST_FPERIOD_OVERRIDE { get; set; }
        public string BEST_DATA_SOURCE_OVERRIDE { get; set; }
        public Periodicity? Periodicity { get; set; }
        public bool? LayoutFieldsVertically { get; set; }
        public bool? ShowDateTime { get; set; }
        public bool? ReverseChronological { get; set; }
        public DisplayNonTradingDays? NonTradingDays { get; set; }
        public object NonTradingDayFiller { get; set; }
        public ScalingFactor ScalingFactor { get; set; }
    }

    public class IntradayBarRequest : IIntradayBarData, IIntradayTABarData
    {
        public DateTime StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public string StudyType { get; set; }
        public string[] StudyInputFields { get; set; }
        public IntradayBarType? BarType { get; set; }
        public int? BarSize { get; set; }
        public bool? LayoutFieldsVertically { get; set; }
        public bool? ShowDateTime { get; set; }
        public bool? ReverseChronological { get; set; }
        public bool? QuoteGPA { get; set; }
        public bool RealtimeEnabled { get; set; }
        public PricingDefaultValue DPDF { get; set; }
        public PricingDefaultValue CSHNormal { get; set; }
        public PricingDefaultValue CSHAbnormal { get; set; }
        public PricingDefaultValue CAPCHG { get; set; }
        public object NonTradingDayFiller { get; set; }
        public int? Points { get; set; }
    }

    public class IntradayRawRequest : IIntradayRawData
    {
        public DateTime StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public bool? ShowType { get; set; }
        public bool? ShowPrice { get; set; }
        public bool? ShowSize { get; set; }
        public bool? ShowConditionCodes { get; set; }
        public bool? ShowQRMEquilivant { get; set; }
        public bool? ShowExchangeCode { get; set; }
        public bool? ShowBrokerCodes { get; set; }
        public bool? ShowRPSCodes { get; set; }
        public bool? ShowRPTParty { get; set; }
        public bool? ShowRPTContra { get; set; }
        public bool? ShowRPTRemuneration { get; set; }
        public bool? ShowRPTAtsIndicator { get; set; }
        public bool? ShowBICMICCodes { get; set; }
        public bool? LayoutFieldsVertically { get; set; }
        public bool? ShowDateTime { get; set; }
        public bool? ReverseChronological { get; set; }
        public bool? ShowTradeTime { get; set; }
        public bool? ShowTradeYield { get; set; }
        public bool? ShowActionCodes { get; set; }
        public bool? ShowIndicatorCodes { get; set; }
        public bool? ShowUpfrontPrice { get; set; }
        public bool? ShowSpread { get; set; }
        public int? Points { get; set; }
        public PricingDefaultValue DPDF { get; set; }
        public PricingDefaultValue CSHNormal { get; set; }
        public PricingDefaultValue CSHAbnormal { get; set; }
        public PricingDefaultValue CAPCHG { get; set; }
    }
}
