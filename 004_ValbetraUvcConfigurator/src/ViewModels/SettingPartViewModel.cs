/*
 * Base view model for one part of the settings tab. On construction it fixes a display title from
 * the citizen id and records whether reset is allowed. It also gives subclasses an OnReset hook to
 * override.
 */
using System;

using GalaSoft.MvvmLight.Command;
using NLog;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class SettingPartViewModel : CitizenViewModel
    {
        private readonly string title;
        private readonly ResetSettingsAvailable resetAvailable;

        public SettingPartViewModel(CitizenId id, ResetSettingsAvailable canReset) : base(id)
        {
            // Computed once. ToUpper uses the current culture, so the casing follows the UI
            // language.
            title = GetTitle(id).ToUpper();
            resetAvailable = canReset;
        }

        public string Title { get { return title; } }

        /// <summary>
        /// Does nothing here; subclasses such as AfterheatSettingsViewModel call it first and then
        /// set their own defaults.
        /// </summary>
        public virtual void OnReset()
        {
        }

        /// <summary>
        /// Internal, so only this assembly can read whether reset is offered for this part.
        /// </summary>
        internal ResetSettingsAvailable ResetAvailable
        {
            get { return resetAvailable; }
        }

        /// <summary>
        /// Maps each listed id to its localized title. An unlisted id logs a warning and falls back
        /// to its enum name, which the constructor then upper-cases, so an id named SettingX would
        /// show as SETTINGX.
        /// </summary>
        private static string GetTitle(CitizenId id)
        {
            switch (id)
            {
                case CitizenId.SettingWeekProg11:
                    return Resources.SettingsTab_Parts_WeekProgTitle;
                case CitizenId.SettingFilter:
                    return Resources.SettingsTab_Parts_FilterTitle;
                case CitizenId.SettingDateTime:
                    return Resources.SettingsTab_Parts_DateTimeTitle;
                case CitizenId.SettingAfterheat:
                    return Resources.SettingsTab_Parts_AfterHeaterTitle;
                case CitizenId.SettingTcpIp:
                    return Resources.SettingsTab_Parts_NetworkTitle;
                case CitizenId.SettingUnitType:
                    return Resources.SettingsTab_Parts_TypeTitle;
                case CitizenId.SettingUnitSettings:
                    return Resources.SettingsTab_Parts_UnitTitle;
                case CitizenId.SettingHouse:
                    return Resources.SettingsTab_Parts_HouseTitle;
                case CitizenId.SettingBypass:
                    return Resources.SettingsTab_Parts_BypassTitle;
                case CitizenId.SettingAutoSetpointDemand:
                    return Resources.SettingsTab_Parts_DemandTitle;
                case CitizenId.SettingExternalOverride:
                    return Resources.SettingsTab_Parts_ExtOverrideTitle;
                case CitizenId.SettingFanSteps:
                    return Resources.SettingsTab_Parts_FanStepsTitle;
                case CitizenId.SettingDefrost:
                    return Resources.SettingsTab_Parts_DefrostTitle;
                case CitizenId.SettingPreheat:
                    return Resources.SettingsTab_Parts_PreheaterTitle;

                default:
                    LogManager.GetCurrentClassLogger().Warn("Title of settings part not support.");
                    return id.ToString();
            }
        }
    }
}
