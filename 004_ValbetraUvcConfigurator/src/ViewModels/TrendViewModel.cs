using System;
using System.Windows.Media;

using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb;

using GalaSoft.MvvmLight;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Параметр выбранный для трендового отображения
    /// </summary>
    public class TrendViewModel  : CitizenViewModel
    {
        #region поля-переменные
        /// <summary>
        /// название параметра, для отображения
        /// </summary>
        private readonly string name;
        /// <summary>
        /// Id параметра
        /// </summary>
        private readonly ParameterNames paramId;
        /// <summary>
        /// Цвет отображения
        /// </summary>
        private readonly Color color;
        /// <summary>
        /// Выбрано в списке
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Добавлен в график тренда
        /// </summary>
        private bool isTaken;
        #endregion

        #region конструкторы
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="TrendViewModel" />  .
        /// </summary>
        /// <param name="name">название параметра</param>
        /// <param name="paramId">id параметра</param>
        /// <param name="color">цвет отображения</param>
        /// <param name="id">id владелецеца</param>
        public TrendViewModel(string name, ParameterNames paramId, Color color,CitizenId id)
            : base(id)
        {
            // Name, identifier and colour are fixed for the life of the object; only the two flags
            // change afterwards.
            this.name = name;
            this.paramId = paramId;
            this.color = color;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Получает или задает значение признака, указывающего был ли выбран данный элемент в списке.
        /// </summary>
        /// <value>
        /// если выбран то true; в противном случае, false.
        /// </value>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Unlike IsTaken, this setter raises PropertyChanged on every assignment, even
                // when the value is unchanged, and raises no Taken event.
                isSelected = value;
                RaisePropertyChanged(()=>IsSelected);
            }
        }
        /// <summary>
        /// Получает или задает значение признака, указывающего признак был ли включен данный элемент в список.
        /// </summary>
        /// <value>
        /// если включен то <c>true</c>; в противном случае, <c>false</c>.
        /// </value>
        public bool IsTaken
        {
            get { return isTaken; }
            set
            {
                // Only a real change raises PropertyChanged and Taken, so setting the same value
                // twice never adds or removes the parameter from a chart twice.
                if (isTaken!=value)
                {
                    // The field is assigned before both notifications, so bindings and Taken
                    // handlers read the new state.
                    isTaken = value;
                    RaisePropertyChanged(()=>IsTaken);
                    OnTaken();
                }
            }
        }

        /// <summary>
        /// Возникает когда пользователь включает или выключает данный параметр в список для добаления в график.  Этот может быть использован для добавления данный параметр в один из графиков
        /// </summary>
        /// <value>
        /// если параметр включен в список для отображения данный параметр бует добавлен в один из графиков.
        /// </value>
        public event Action<bool> Taken;
        /// <summary>
        /// Вызывает событие <see cref="Taken"/>.
        /// </summary>
        private void OnTaken()
        {
            // The delegate is copied to a local so that a handler unsubscribing on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            Action<bool> handler = Taken;
            // Handlers receive the current isTaken value: true when the parameter is added to a
            // chart, false when it is removed.
            if (handler != null) handler(isTaken);
        }

        /// <summary>
        /// Получает название параметра, для отображения
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Получает Id параметра
        /// </summary>
        public ParameterNames ParameterName
        {
            get { return paramId; }
        }

        /// <summary>
        /// Получает цвет отображения.
        /// </summary>
        public Color Color
        {
            get { return color; }
        }
        #endregion
    }
}
