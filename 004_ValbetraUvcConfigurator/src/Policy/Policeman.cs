/*
 * Decides which tabs, settings, trends and functions the current user may reach. A fixed table of
 * (element id, role) pairs is built once in the constructor. Elements join a list through
 * Register, and SetRole stores the current role. Each Raid call then walks every registered
 * element and calls Release on it if some pair matches its id and the current role, or Arrest
 * otherwise. A new role or a new registration has no effect until the next Raid, so callers must
 * register, set the role, then raid.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valbetra.Uvc.Configurator.Policy
{
    /// <summary>
    /// Предоставление доступа к элементам интерфейса.
    /// </summary>
    public class Policeman : IPoliceman
    {
        /// <summary>
        /// Starts with the role set to None and no registered elements. No pair in the table names
        /// Roles.None, so a Raid before the first SetRole arrests every registered element.
        /// </summary>
        public Policeman()
        {
            // The table works as an allow-list: each pair grants one role one element, and any
            // role not paired with an id is refused. Some ids are paired with only some roles. For
            // example, TabDataBase is paired only with Admin, so under Installer or User a Raid
            // arrests it. SettingFanSteps, SettingDefrost, SettingPreheat and
            // ResetDateTimeExpFunction are also Admin-only. An id with no pair at all is arrested
            // for every role. A duplicate pair changes nothing, because the lookup only asks
            // whether any pair matches.
            rules = new[]
            {
                new Rule(CitizenId.TabMain, Roles.Admin),
                new Rule(CitizenId.TabMain, Roles.Installer),
                new Rule(CitizenId.TabMain, Roles.User),
                new Rule(CitizenId.TabAbout, Roles.Admin),
                new Rule(CitizenId.TabAbout, Roles.Installer),
                new Rule(CitizenId.TabAbout, Roles.User),
                new Rule(CitizenId.TabAlarm, Roles.Admin),
                new Rule(CitizenId.TabAlarm, Roles.Installer),
                new Rule(CitizenId.TabAlarm, Roles.User),
                new Rule(CitizenId.TabPlot, Roles.Admin),
                new Rule(CitizenId.TabPlot, Roles.Installer),
                new Rule(CitizenId.TabPlot, Roles.User),
                new Rule(CitizenId.TabCalibration, Roles.Admin),
                new Rule(CitizenId.TabCalibration, Roles.Installer),
                new Rule(CitizenId.TabDemand, Roles.Admin),
                new Rule(CitizenId.TabDemand, Roles.Installer),
                new Rule(CitizenId.TabSoftware, Roles.Admin),
                new Rule(CitizenId.TabSoftware, Roles.Installer),
                new Rule(CitizenId.TabSoftware, Roles.User),
                new Rule(CitizenId.TabDataBase, Roles.Admin),
                new Rule(CitizenId.TabSettings, Roles.Admin),
                new Rule(CitizenId.TabSettings, Roles.Installer),
                new Rule(CitizenId.TabSettings, Roles.User),
                new Rule(CitizenId.SettingWeekProg11, Roles.Admin),
                new Rule(CitizenId.SettingWeekProg11, Roles.Installer),
                new Rule(CitizenId.SettingWeekProg11, Roles.User),
                new Rule(CitizenId.SettingFilter, Roles.Admin),
                new Rule(CitizenId.SettingFilter, Roles.Installer),
                new Rule(CitizenId.SettingFilter, Roles.User),
                new Rule(CitizenId.SettingDateTime, Roles.Admin),
                new Rule(CitizenId.SettingDateTime, Roles.Installer),
                new Rule(CitizenId.SettingDateTime, Roles.User),
                new Rule(CitizenId.SettingAfterheat, Roles.Admin),
                new Rule(CitizenId.SettingAfterheat, Roles.Installer),
                new Rule(CitizenId.SettingAfterheat, Roles.User),
                new Rule(CitizenId.SettingTcpIp, Roles.Admin),
                new Rule(CitizenId.SettingTcpIp, Roles.Installer),
                new Rule(CitizenId.SettingTcpIp, Roles.User),
                new Rule(CitizenId.SettingUnitType, Roles.Admin),
                new Rule(CitizenId.SettingUnitType, Roles.Installer),
                new Rule(CitizenId.SettingUnitSettings, Roles.Admin),
                new Rule(CitizenId.SettingUnitSettings, Roles.Installer),
                new Rule(CitizenId.SettingHouse, Roles.Admin),
                new Rule(CitizenId.SettingHouse, Roles.Installer),
                new Rule(CitizenId.SettingBypass, Roles.Admin),
                new Rule(CitizenId.SettingBypass, Roles.Installer),
                new Rule(CitizenId.SettingAutoSetpointDemand, Roles.Admin),
                new Rule(CitizenId.SettingAutoSetpointDemand, Roles.Installer),
                new Rule(CitizenId.SettingExternalOverride, Roles.Admin),
                new Rule(CitizenId.SettingExternalOverride, Roles.Installer),
                new Rule(CitizenId.SettingFanSteps, Roles.Admin),
                new Rule(CitizenId.SettingDefrost, Roles.Admin),
                new Rule(CitizenId.SettingPreheat, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxT0, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxT0, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxT0, Roles.User),
                new Rule(CitizenId.TrendRamIdxT1, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxT1, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxT1, Roles.User),
                new Rule(CitizenId.TrendRamIdxT2, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxT2, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxT2, Roles.User),
                new Rule(CitizenId.TrendRamIdxT3, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxT3, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxT3, Roles.User),
                new Rule(CitizenId.TrendRamIdxT4, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxT4, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxT4, Roles.User),
                new Rule(CitizenId.TrendHALTI1, Roles.Admin),
                new Rule(CitizenId.TrendHALTI1, Roles.Installer),
                new Rule(CitizenId.TrendHALTI2, Roles.Admin),
                new Rule(CitizenId.TrendHALTI2, Roles.Installer),
                new Rule(CitizenId.TrendHALTI3, Roles.Admin),
                new Rule(CitizenId.TrendHALTI3, Roles.Installer),
                new Rule(CitizenId.TrendHALTI4, Roles.Admin),
                new Rule(CitizenId.TrendHALTI4, Roles.Installer),
                new Rule(CitizenId.TrendHALPressIN1, Roles.Admin),
                new Rule(CitizenId.TrendHALPressIN1, Roles.Installer),
                new Rule(CitizenId.TrendHALPressIN2, Roles.Admin),
                new Rule(CitizenId.TrendHALPressIN2, Roles.Installer),
                new Rule(CitizenId.TrendHALTaho1, Roles.Admin),
                new Rule(CitizenId.TrendHALTaho1, Roles.Installer),
                new Rule(CitizenId.TrendHALTaho2, Roles.Admin),
                new Rule(CitizenId.TrendHALTaho2, Roles.Installer),
                new Rule(CitizenId.TrendTemperature1Err, Roles.Admin),
                new Rule(CitizenId.TrendTemperature1Err, Roles.Installer),
                new Rule(CitizenId.TrendTemperature2Err, Roles.Admin),
                new Rule(CitizenId.TrendTemperature2Err, Roles.Installer),
                new Rule(CitizenId.TrendTemperature3Err, Roles.Admin),
                new Rule(CitizenId.TrendTemperature3Err, Roles.Installer),
                new Rule(CitizenId.TrendTemperature4Err, Roles.Admin),
                new Rule(CitizenId.TrendTemperature4Err, Roles.Installer),
                new Rule(CitizenId.TrendHALFAN_Pow, Roles.Admin),
                new Rule(CitizenId.TrendHALFAN_Pow, Roles.Installer),
                new Rule(CitizenId.TrendHALByp_F, Roles.Admin),
                new Rule(CitizenId.TrendHALByp_F, Roles.Installer),
                new Rule(CitizenId.TrendHALByp_R, Roles.Admin),
                new Rule(CitizenId.TrendHALByp_R, Roles.Installer),
                new Rule(CitizenId.TrendHALNTC_Enable, Roles.Admin),
                new Rule(CitizenId.TrendHALNTC_Enable, Roles.Installer),
                new Rule(CitizenId.TrendHALDI1, Roles.Admin),
                new Rule(CitizenId.TrendHALDI1, Roles.Installer),
                new Rule(CitizenId.TrendHALDI2, Roles.Admin),
                new Rule(CitizenId.TrendHALDI2, Roles.Installer),
                new Rule(CitizenId.TrendHALLeft, Roles.Admin),
                new Rule(CitizenId.TrendHALLeft, Roles.Installer),
                new Rule(CitizenId.TrendHALRight, Roles.Admin),
                new Rule(CitizenId.TrendHALRight, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxRh3Corrected, Roles.Admin),
                new Rule(CitizenId.TrendRamIdxRh3Corrected, Roles.Installer),
                new Rule(CitizenId.TrendRamIdxRh3Corrected, Roles.User),
                new Rule(CitizenId.TrendRomIdxRhSetPoint, Roles.Admin),
                new Rule(CitizenId.TrendRomIdxRhSetPoint, Roles.Installer),
                new Rule(CitizenId.TrendVOC, Roles.Admin),
                new Rule(CitizenId.TrendVOC, Roles.Installer),
                new Rule(CitizenId.TrendVOC, Roles.User),
                new Rule(CitizenId.TrendHACCO2Val, Roles.Admin),
                new Rule(CitizenId.TrendHACCO2Val, Roles.Installer),
                new Rule(CitizenId.TrendHACCO2Val, Roles.User),
                new Rule(CitizenId.AlarmEraseFunction, Roles.Admin),
                new Rule(CitizenId.AlarmEraseFunction, Roles.Installer),
                new Rule(CitizenId.EditSerialNumberFunction, Roles.Admin),
                new Rule(CitizenId.EditSerialNumberFunction, Roles.Installer),
                new Rule(CitizenId.ResetDateTimeExpFunction, Roles.Admin)
            };

            // None matches no pair in the table, so it denies everything until SetRole supplies a
            // real role.
            role = Roles.None;
            // Filled only through Register and never trimmed here, so every element registered so
            // far is re-evaluated on each Raid.
            citizens = new List<ICitizen>();
        }

        /// <summary>
        /// Регулирование доступа.
        /// </summary>
        public void Raid()
        {
            // Every registered element gets exactly one decision per call, either Release or
            // Arrest. Each call is therefore a full re-sync to the current role, not an
            // incremental update.
            foreach (var citizen in citizens)
            {
                // A linear scan of the whole table per element. Both the id and the role must
                // match the same pair; matching the id for a different role does not count.
                var allowed = rules.Any(rule => citizen.Id == rule.Id && role == rule.Role);
                if (allowed)
                {
                    // Called on every Raid that allows the element, even if it was already
                    // released by an earlier Raid.
                    citizen.Release();
                }
                else
                {
                    // Also reached when the id appears in the table but not for the current role.
                    // An example is TabCalibration under User, which is paired only with Admin and
                    // Installer.
                    citizen.Arrest();
                }
            }
        }

        /// <summary>
        /// Регистрация новых вкладок и новых типов функций..
        /// </summary>
        /// <param name="citizen"></param>
        public void Register(ICitizen citizen)
        {
            // Neither null nor duplicates are rejected. An element registered twice appears twice
            // in the list and gets its Release or Arrest call twice per Raid. A null entry would
            // fail inside Raid when its Id is read.
            citizens.Add(citizen);
        }
        /// <summary>
        /// Установка новой роли текущего пользователя.
        /// </summary>
        /// <param name="newRole"></param>
        public void SetRole(Roles newRole)
        {
            // Only stores the role; elements keep their previous state until Raid is called again.
            role = newRole;
        }
        /// <summary>
        /// Elements whose access is decided by Raid, in registration order.
        /// </summary>
        private readonly List<ICitizen> citizens;
        /// <summary>
        /// Built once in the constructor and never changed afterwards, so access rights are fixed
        /// for the lifetime of the instance.
        /// </summary>
        private readonly Rule[] rules;
        /// <summary>
        /// The role that Raid compares against; written only by the constructor and SetRole.
        /// </summary>
        private Roles role;
    }
}
