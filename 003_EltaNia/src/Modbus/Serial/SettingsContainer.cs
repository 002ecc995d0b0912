namespace EltaNia.Modbus.Serial
{
    #region Public Classes

    /// <summary>
    /// Per-port overrides kept by ConfigManager. A port that has an entry uses both of its values,
    /// never the manager's defaults.
    /// </summary>
    public sealed class SettingsContainer
    {
        #region Construction

        /// <summary>
        /// Creates an instance of class SettingsContainer.
        /// </summary>
        /// <param name="speed">Speed setting of serial port.</param>
        public SettingsContainer(SerialPowerNetSpeed speed)
            : this(speed, DefaultRetriesConst)
        {
        }

        /// <summary>
        /// Creates an instance of class SettingsContainer.
        /// </summary>
        /// <param name="retries">Reading retries count.</param>
        public SettingsContainer(byte retries)
            : this(DefaultSpeedConst, retries)
        {
        }

        /// <summary>
        /// Creates an instance of class SettingsContainer.
        /// </summary>
        /// <param name="speed">Speed setting of serial port.</param>
        /// <param name="retries">Reading retries count.</param>
        public SettingsContainer(SerialPowerNetSpeed speed, byte retries)
        {
            Speed = speed;
            Retries = retries;
        }

        #endregion Construction

        #region Const

        /// <summary>
        /// ConfigManager starts from these defaults and returns to them in ResetToDefault.
        /// </summary>
        public const SerialPowerNetSpeed DefaultSpeedConst = SerialPowerNetSpeed.TenMilliSecondReceiveSleep;
        public const byte DefaultRetriesConst = 3;

        #endregion Const

        #region Public Properties

        /// <summary>
        /// Reading retries count.
        /// </summary>
        public byte Retries
        {
            get;
            set;
        }

        /// <summary>
        /// Speed setting of serial port.
        /// </summary>
        public SerialPowerNetSpeed Speed
        {
            get;
            set;
        }

        #endregion Public Properties
    }

    #endregion Public Classes
}
