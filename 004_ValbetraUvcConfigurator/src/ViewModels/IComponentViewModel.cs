/*
 * Selectable, named component entry, as listed by IBoardInfoViewModel.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{ 
    public interface IComponentViewModel
    {
        bool IsSelected { get; set; }

        string Name { get; }
    }
}
