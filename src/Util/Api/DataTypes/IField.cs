namespace Talrotro.Util.Api.DataTypes
{
    /// <summary>
    /// A data field, known by its mnemonic such as PX_LAST.
    /// </summary>
    public interface IField
    {
        string Mnemonic { get; }
    }
}
