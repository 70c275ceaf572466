using Talrotro.Util.Api.DataTypes;

namespace Talrotro.OfficeTools.DataModel
{
    /// <summary>
    /// The fields a request overrides, and the value each one is given.
    /// </summary>
    public interface IOverrideLookup
    {
        IField[] Overridden { get; }

        string this[IField overridden] { get; }
    }
}
