/*
 * Builds a report layout from security names and fields, using the resolver to place references.
 */
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IFormulaLayout
    {
        IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver);
    }
}
