namespace LorlaRex
{
    using System.Collections.Generic;

    /// <summary>The device.</summary>
    public class Device
    {
        #region Public Properties

        /// <summary>Gets or sets the guid.</summary>
        public string GUID { get; set; }

        /// <summary>Gets or sets the name.</summary>
        public string name { get; set; }

        /// <summary>Gets or sets the description.</summary>
        public string description { get; set; }

        /// <summary>Gets or sets a value indicating whether available.</summary>
        public bool available { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>The to string.</summary>
        /// <returns>The <see cref="string"/>.</returns>
        public override string ToString()
        {
            // Shows the name followed by a French status, "Libre" when available and "Occupé"
            // otherwise.
            return name + " " + (available ? "Libre" : "Occupé");
        }

        #endregion
    }

    /// <summary>The device list.</summary>
    public class DeviceList
    {
        #region Public Properties

        /// <summary>Gets or sets the devices.</summary>
        public List<Device> Devices { get; set; }

        #endregion
    }
}
