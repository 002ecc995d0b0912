namespace Valbetra.Uvc.Configurator.ViewModels
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.ComponentModel;
    using GalaSoft.MvvmLight;

    /// <summary>
    /// To be <see cref="System.Diagnostics.CodeAnalysis">Fx-Cop</see> friendly
    /// the base methods <see cref="ViewModelBase.RaisePropertyChanged"/> must be
    /// <b>protected</b>. Therefore, yet, <seealso cref="System.Windows.Data"/> will
    /// never bind to these methods.  
    /// 
    /// <para>
    /// To comply with Fx-Cop, we ensure attempts to localized this class will 
    /// generate a warning per below, if <b>Localizable</b> is set to true. This is done 
    /// at the class and method level in this class.
    /// </para>
    /// </summary>
    [Localizable(true)]
    public class ViewModelLocal : ViewModelBase
    {
        /// <summary>
        /// This is marked localizable, unlike the notification methods, which pass property names
        /// that must stay untranslated.
        /// </summary>
        [Localizable(true)]
        public override string ToString()
        {            
            return base.ToString();
        }
    }
}
