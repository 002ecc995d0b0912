/*
 * Resolves the main tab and settings view models from the shared container after
 * Registrations.Ensure, and checks by reference that they share one BoardInfoViewModel.
 */
using Unity;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Xunit;

namespace Tests.Configurator
{
    public class CompositionTests
    {
        [Fact]
        public void TheMainTabAndTheSettingsShareOneBoardInfoAndItsWeekProgramEditor()
        {
            Registrations.Ensure();
            var c = InstanceManager.Container;

            var mainTab = c.Resolve<IMainTabViewModel>();
            var settings = c.Resolve<ISettingsViewModel>();

            Assert.Same(mainTab.BoardInfoViewModel, settings.BoardInfoViewModel);
            // Assert.Same passes only if the container returns one instance of the editor, and of
            // the diagram, on every Resolve.
            Assert.Same(c.Resolve<WeekProgramEditorViewModel>(), settings.BoardInfoViewModel.WeekProgramEditorViewModel);
            Assert.Same(c.Resolve<IDiagramViewModel>(), mainTab.DiagramViewModel);
        }
    }
}
