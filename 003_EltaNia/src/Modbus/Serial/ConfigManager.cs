using System;
using System.Collections.Generic;

namespace EltaNia.Modbus.Serial
{
    #region Public static class

    /// <summary>
    /// Process-wide serial settings shared by every port. Every access takes SyncObj, so readers
    /// never see a half-applied reset.
    /// </summary>
    public static class ConfigManager
    {
        private static readonly object SyncObj = new object();
        private static readonly Dictionary<string, SettingsContainer> Settings = 
            new Dictionary<string, SettingsContainer>();

        private static SerialPowerNetSpeed defaultSpeed = SettingsContainer.DefaultSpeedConst;
        private static byte defaultRetries = SettingsContainer.DefaultRetriesConst;

        #region Public

        /// <summary>
        /// Gets serial port speed setting for serial port based on port name.
        /// </summary>
        /// <param name="portName">Serial port name.</param>
        /// <returns>Speed.</returns>
        public static SerialPowerNetSpeed GetSpeed(string portName)
        {
            lock (SyncObj)
            {
                // Keys compare exactly and case-sensitively, so COM3 and com3 are separate
                // entries.
                return Settings.ContainsKey(portName) ?
                    Settings[portName].Speed : 
                    defaultSpeed;
            }
        }

        /// <summary>
        /// Gets reading retries count for serial port base on it's name.
        /// </summary>
        /// <param name="portName">Serial port name.</param>
        /// <returns>Reading retries count.</returns>
        public static byte GetRetries(string portName)
        {
            lock (SyncObj)
            {
                return Settings.ContainsKey(portName) ?
                    Settings[portName].Retries : 
                    defaultRetries;
            }
        }

        /// <summary>
        /// Resets all settings to default.
        /// </summary>
        public static void ResetToDefault()
        {
            lock (SyncObj)
            {
                defaultSpeed = SettingsContainer.DefaultSpeedConst;
                defaultRetries = SettingsContainer.DefaultRetriesConst;
                // Drops every per-port override as well as restoring both defaults.
                Settings.Clear();
            }
        }

        internal static void SetDefaultSpeed(SerialPowerNetSpeed newSpeed)
        {
            lock (SyncObj)
            {
                defaultSpeed = newSpeed;
            }
        }

        internal static void SetDefaultRetries(byte value)
        {
            lock (SyncObj)
            {
                defaultRetries = value;
            }
        }

        /// <summary>
        /// Sets reading speed for specified port.
        /// </summary>
        /// <param name="portName">Port name.</param>
        /// <param name="newSpeed">New speed.</param>
        public static void SetSpeedByPortName(string portName, SerialPowerNetSpeed newSpeed)
        {
            lock (SyncObj)
            {
                if (Settings.ContainsKey(portName))
                {
                    Settings[portName].Speed = newSpeed;
                }
                else
                {
                    // A new entry takes the current default retries.
                    Settings.Add(portName, new SettingsContainer(newSpeed, defaultRetries));
                }
            }
        }

        /// <summary>
        /// Sets retries count reading for specified port.
        /// </summary>
        /// <param name="portName">Port name.</param>
        /// <param name="retries">New retries count setting.</param>
        public static void SetRetriesByPortName(string portName, byte retries)
        {
            lock (SyncObj)
            {
                if (Settings.ContainsKey(portName))
                {
                    Settings[portName].Retries = retries;
                }
                else
                {
                    // A new entry takes the current default speed.
                    Settings.Add(portName, new SettingsContainer(defaultSpeed, retries));
                }
            }
        }

        #endregion Public

        #region Extension 

        /// <summary>
        /// True maps to the 10 ms receive sleep and false to Fast.
        /// </summary>
        internal static SerialPowerNetSpeed ToSpeed(this bool slowSpeed)
        {
            return slowSpeed ?
                SerialPowerNetSpeed.TenMilliSecondReceiveSleep :
                SerialPowerNetSpeed.Fast;
        }

        #endregion Extension 

    }

    #endregion Public static class

    #region Public classes

    /// <summary>
    /// Writes into the static ConfigManager, so its changes affect every port and every other
    /// configurator. Disposing one resets all of them.
    /// </summary>
    public sealed class SerialConfigurator : IDisposable
    {
        #region Implements IDisposable

        public void Dispose()
        {
            ConfigManager.ResetToDefault();
        }

        #endregion Implements IDisposable


        public void SetDefaultSpeed(bool slowSpeed)
        {
            ConfigManager.SetDefaultSpeed(slowSpeed.ToSpeed());
        }

        /// <summary>
        /// Sets serial port reading speed.
        /// </summary>
        /// <param name="portName">Port name.</param>
        /// <param name="slowSpeed">Reading speed setting.</param>
        public void SetSpeedByPortName(string portName, bool slowSpeed)
        {
            ConfigManager.SetSpeedByPortName(portName, slowSpeed.ToSpeed());
        }

        /// <summary>
        /// Sets default retries count to read.
        /// </summary>
        /// <param name="value">Default retries count to read.</param>
        public void SetDefaultRetries(byte value)
        {
            ConfigManager.SetDefaultRetries(value);
        }

        /// <summary>
        /// Sets retries count for specified port to read.
        /// </summary>
        /// <param name="portName">Port name.</param>
        /// <param name="value">New retries count value.</param>
        public void SetRetriesByPortName(string portName, byte value)
        {
            ConfigManager.SetRetriesByPortName(portName, value);
        }
    }
    #endregion Public classes
}
