using System;

namespace Talrotro.Util
{
    /// <summary>
    /// One on/off setting of the add-in. On the add-in's own platform these live in the registry;
    /// here each is read from the environment variable of the same name, every time Value is read:
    /// "true" or "1" turns it on, and anything else, or no variable, leaves it off.
    /// </summary>
    public class RegistrySetting
    {
        #region Fields

        private readonly string name;

        #endregion Fields

        #region Methods

        public RegistrySetting(string name)
        {
            this.name = name;
        }

        public bool Value
        {
            get
            {
                string text = (Environment.GetEnvironmentVariable(this.name) ?? string.Empty).Trim();
                return text == "1" || string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion Methods
    }
}
