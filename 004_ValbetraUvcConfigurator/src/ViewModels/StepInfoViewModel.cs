/*
 * Holds one step's message and two progress flags for display, and derives an image path from
 * those flags. Setting either flag also passes "ImagePath" to RaisePropertyChanged, so anything
 * bound to the image re-reads it.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class StepInfoViewModel : ViewModelLocal
    {
        private string message;
        private bool isCurrent;
        private bool isDone;

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                RaisePropertyChanged("Message");
            }
        }
        public bool IsCurrent
        {
            get
            {
                return isCurrent;
            }
            set
            {
                isCurrent = value;
                RaisePropertyChanged("IsCurrent");
                // ImagePath is computed from this flag, so its name is raised too; otherwise a
                // bound image would keep showing the old state.
                RaisePropertyChanged("ImagePath");
            }
        }
        public bool IsDone
        {
            get
            {
                return isDone;
            }
            set
            {
                isDone = value;
                RaisePropertyChanged("IsDone");
                RaisePropertyChanged("ImagePath");
            }
        }
        [System.ComponentModel.Localizable(false)]
        public string ImagePath
        {
            get
            {
                // Current takes priority over done, so a step with both flags set shows the
                // current image, and a step with neither shows the point image.
                if (isCurrent)
                    return "/Welmetix iFlow;component/Resource/StepInfoCurrent.png";
                else if (isDone)
                    return "/Welmetix iFlow;component/Resource/StepInfoDone.png";
                else
                    return "/Welmetix iFlow;component/Resource/StepInfoPoint.png";
            }
        }

        public StepInfoViewModel()
        {
        }
    }
}
