using Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// One component of the board's system id, ticked when the board has it.
    /// </summary>
    public class BoardComponentViewModel : ViewModelLocal, IComponentViewModel
    {
        private bool isSelected;

        public BoardComponentViewModel(BoardComponents id)
        {
            Id = id;
        }

        public BoardComponents Id { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string Name
        {
            get { return Id.ToString(); }
        }
    }
}
