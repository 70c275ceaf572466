/*
 * Lists the fields overriding a reactive field and gives the override value for one pair.
 */
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IOverrideData
    {
        IField[] GetOverriddenFields(IField reactive);

        string GetOverride(IField reactive, IField overridden);
    }
}
