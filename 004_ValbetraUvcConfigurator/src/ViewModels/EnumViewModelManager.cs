using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using C1.WPF.C1Chart;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// 类型项目选择
    /// </summary>
    /// <typeparam name="T">值类型</typeparam>
    /// <typeparam name="I">项目类型</typeparam>
    public abstract class EnumViewModelManager<T, I> : ViewModelLocal where I : IEnumItemViewModel<T>, new()
    {
        /// <summary>
        /// 项目数据源
        /// </summary>
        private readonly ObservableCollection<I> items;

        /// <summary>
        /// 已选中的项目
        /// </summary>
        private I sel;

        /// <summary>
        /// 是否是用户主动改变
        /// </summary>
        private bool isUserChanged;

        /// <summary>
        /// 初始化一个类型项目数据管理器
        /// </summary>
        /// <param name="selected">已选中的项目</param>
        /// <param name="collection">数据集</param>
        /// <param name="titleGetter">标题获取器</param>
        protected EnumViewModelManager(T selected, IEnumerable<T> collection, Func<T, string> titleGetter)
        {
            items = new ObservableCollection<I>();
            foreach (T item in collection)
            {
                var next = new I();
                // When titleGetter is null, the item's ToString text becomes its title.
                next.Init(item, titleGetter != null ? titleGetter(item) : item.ToString());
                items.Add(next);
                // There is no break, so when several values equal selected, the last one wins.
                // When none match, sel stays default(I).
                if (Equals(item, selected)) sel = next;
            }
            IsUserChanged = false;
        }

        /// <summary>
        /// 项目数据源
        /// </summary>
        public IEnumerable<I> Items { get { return items; } }

        /// <summary>
        /// 已选中的项目
        /// </summary>
        public I Selected
        {
            get { return sel; }
            set 
            { 
                sel = value;
                // The flag is set before both notifications, so Changed handlers already see
                // IsUserChanged as true. In the code shown, only the constructor sets it back to
                // false.
                IsUserChanged = true;
                RaisePropertyChanged("Selected");
                RaiseChanged();
            }
        }

        /// <summary>
        /// 发生变动的事件
        /// </summary>
        public event Action<I> Changed;

        /// <summary>
        /// 向外界触发变更事件
        /// </summary>
        public void RaiseChanged()
        {
            // Copying the delegate to a local keeps a handler that unsubscribes between the null
            // check and the call from causing a NullReferenceException.
            var handle = Changed;
            if (handle != null)
                handle(Selected);
        }

        /// <summary>
        /// 选中一个项
        /// </summary>
        /// <param name="newSelect"></param>
        public void SetSelected(T newSelect)
        {
            // The loop does not stop at the first match, so each equal item raises PropertyChanged
            // and Changed, and the last match stays selected. When nothing matches, the selection
            // is unchanged and no event fires. IsUserChanged is left untouched.
            foreach (var item in Items)
            {
                if (Equals(newSelect, item.Value))
                {
                    sel = item;
                    RaisePropertyChanged("Selected");
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// 设置选中项并不出发事件通知
        /// </summary>
        /// <param name="newSelect">选中项</param>
        internal void SetSelectedWithoutNotify(T newSelect)
        {
            // Unlike SetSelected, this returns at the first match. A value with no matching item
            // clears the selection to default(I), and Changed is never raised.
            foreach (var item in Items)
            {
                if (Equals(newSelect, item.Value))
                {
                    sel = item;
                    RaisePropertyChanged("Selected");
                    return;
                }
            }
            sel = default(I);
            RaisePropertyChanged("Selected");
        }

        /// <summary>
        /// 是否是用户主动改变
        /// </summary>
        public bool IsUserChanged 
        {
            get { return isUserChanged; }
            private set { isUserChanged = value; }
        }
    }

    /// <summary>
    /// VOC限值选择
    /// </summary>
    public class VocSetpointViewModelManager : EnumViewModelManager<VocSetPointKind, VocSetpointItemViewModel>
    {
        /// <summary>
        /// The initial value is cast from -1. The starting selection is whichever listed kind
        /// equals it, and if none does, sel stays default.
        /// </summary>
        public VocSetpointViewModelManager() : base((VocSetPointKind)(-1), 
            new[]{VocSetPointKind.Low, VocSetPointKind.Medium, VocSetPointKind.High}, GetTitle) { }

        private static string GetTitle(VocSetPointKind value)
        {
            switch (value)
            {
                case VocSetPointKind.Low: return Resources.SettingsTab_Autosetpoint_VocSetpointLow;
                case VocSetPointKind.Medium: return Resources.SettingsTab_Autosetpoint_VocSetpointMedium;
                case VocSetPointKind.High: return Resources.SettingsTab_Autosetpoint_VocSetpointHigh;
                // Any kind other than the three listed falls back to its ToString text.
                default: return value.ToString();
            }
        }
    }
}
