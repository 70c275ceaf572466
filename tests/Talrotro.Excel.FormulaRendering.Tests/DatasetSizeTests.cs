/*
 * Writes a JSON data file, points TALROTROLP_BLPAPI_DATA at it and asks the size class to measure
 * three bds formulas. DVD_HIST, with two entries of three properties each, should measure 3
 * columns by 2 rows. A field the security lacks, or an unknown security, should measure 1 by 1.
 */
using System;
using System.IO;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class DatasetSizeTests
    {
        /// <summary>
        /// The only test that touches the shared service wrapper, which reads the data file once.
        /// </summary>
        [Fact]
        public void SizeComesFromTheDataServiceOrIsOneByOne()
        {
            // A fresh GUID in the name keeps concurrent runs from sharing one file.
            string path = Path.Combine(Path.GetTempPath(), "formula-rendering-" + Guid.NewGuid() + ".json");
            File.WriteAllText(path, "{\"IBM US Equity\": {\"NAME\": \"IBM\", \"DVD_HIST\": ["
                + "{\"Declared\": \"2024-01-30\", \"Amount\": 1.66, \"Type\": \"Regular Cash\"},"
                + "{\"Declared\": \"2024-04-30\", \"Amount\": 1.67, \"Type\": \"Regular Cash\"}]}}");
            Environment.SetEnvironmentVariable("TALROTROLP_BLPAPI_DATA", path);
            var size = new DataSetFormulaSizeApiRequest(null);
            var builder = new BdsFormulaBuilder(new DatasetRequest());

            Talrotro.Util.Offset dividends = size.GetDataSetSize(builder.Build("ibm us equity", "DVD_HIST"));
            Talrotro.Util.Offset missing = size.GetDataSetSize(builder.Build("ibm us equity", "EQY_DVD_YLD"));
            Talrotro.Util.Offset unknown = size.GetDataSetSize(builder.Build("xyz us equity", "DVD_HIST"));

            // The file is deleted before the asserts, so a failing assert does not leave it
            // behind.
            File.Delete(path);
            Assert.Equal(new[] { 3, 2 }, new[] { dividends.col, dividends.row });
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { missing.col, missing.row, unknown.col, unknown.row });
        }
    }
}
