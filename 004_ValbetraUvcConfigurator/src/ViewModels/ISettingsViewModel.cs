using System;
using System.Collections.Generic;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Модель представления параметров.
    /// </summary>
    public interface ISettingsViewModel : ICitizen, IObserver
    {
        /// <summary>
        /// Модель представления информации о текущей плате.
        /// </summary>
        IBoardInfoViewModel BoardInfoViewModel { get; }

        /// <summary>
        /// Модель представления сетевых параметров.
        /// </summary>
        NetworkSettingsViewModel NetworkSettingsViewModel { get; }

        /// <summary>
        /// Модель представления недельного расписания.
        /// </summary>
        WeekProgramEditorViewModel WeekProgramEditorViewModel { get; }

        /// <summary>
        /// Разделы настроек.
        /// </summary>
        IEnumerable<SettingPartViewModel> SettingParts { get; }

        /// <summary>
        /// Раздел настроек, который находится сейчас в центре внимания.
        /// </summary>
        SettingPartViewModel CurrentSettingPart { get; set; }

        #region Параметры группы пост-нагрева.

        /// <summary>
        /// Параметры группы пост-нагрева.
        /// </summary>
        AfterheatSettingsViewModel Afterheat { get; }

        #endregion /Параметры группы пост-нагрева.

        #region Параметры группы дома

        /// <summary>
        /// Параметры группы дома.
        /// </summary>
        HouseSettingsViewModel House { get; }

        #endregion /Параметры группы дома

        #region Параметры группы байпаса.

        /// <summary>
        /// Параметры группы байпаса.
        /// </summary>
        BypassSettingsViewModel Bypass { get; }

        #endregion /Параметры группы байпаса.

        #region Параметры группы авторегулирования точки установки.

        /// <summary>
        /// Параметры группы авторегулирования точки установки.
        /// </summary>
        AutoSetpointSettingsViewModel AutoSetpoint { get; }

        #endregion /Параметры группы авторегулирования точки установки.

        #region Параметры группы оттайки.

        /// <summary>
        /// Параметры группы оттайки.
        /// </summary>
        DefrostSettingsViewModel Defrost { get; }

        #endregion /Параметры группы оттайки.

        #region Команды.

        /// <summary>
        /// Команда сохранения параметров.
        /// </summary>
        ICommand SaveSettingsCommand { get; }

        /// <summary>
        /// Команда загрузки параметров.
        /// </summary>
        ICommand LoadSettingsCommand { get; }

        /// <summary>
        /// Сбросить настройки.
        /// </summary>
        ICommand ResetSettingsCommand { get; }

        #endregion /Команды.

        #region Запросы на загрузку\сохранение.

        /// <summary>
        /// Запрос на сохранение параметров.
        /// </summary>
        event Action<IEnumerable<ParameterRawData>> SaveRequest;

        /// <summary>
        /// Запрос на сохранение недельного расписания.
        /// </summary>
        event Action SaveWp11Request;

        /// <summary>
        /// Запрос на загрузку недельного расписания.
        /// </summary>
        event Action LoadWp11Request;

        /// <summary>
        /// Событие изменения выбранного раздела параметров.
        /// </summary>
        event Action<SettingPartViewModel> PartChanged;

        /// <summary>
        /// Запрос на загрузку параметров.
        /// </summary>
        event Action<IEnumerable<ParameterNames>> LoadRequest;

        #endregion /Запросы на загрузку\сохранение.
    }
}
