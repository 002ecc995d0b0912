/*
 * Sets the WPF display language to the current culture at startup and reports the application's
 * start and exit through the INotifier resolved from InstanceManager.Container.
 */
using System.Windows;
using Unity;

using Valbetra.Uvc.Core;
using Valbetra.Uvc.Configurator.View;
using NLog;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Threading;


namespace Valbetra.Uvc.Configurator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // WPF formats bindings as en-US unless FrameworkElement.Language is overridden, so
            // this makes numbers and dates follow the user's culture; OverrideMetadata may run
            // only once per type.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            // логируем успешный запуск программы
            InstanceManager.Container.Resolve<INotifier>().Notify(ApplicationEventTypes.Start, new InformedEventArgs());
        }
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            // при закрытии логируем
            InstanceManager.Container.Resolve<INotifier>().Notify(ApplicationEventTypes.Close, new InformedEventArgs());

        }



    }
}
