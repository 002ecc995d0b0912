/*
 * Turns three application events into overlay state. A start shows the overlay with a message and
 * zero progress, progress events change only the number, and an end hides the overlay. Each
 * InformedObject listens for one event type, and the handlers share the message, progress and
 * visibility fields.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Core.FlowControl;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// The progress overlay: shown from LoadStarted, naming what loads, with the progress of
    /// LoadProgressChanged, and hidden at LoadEnded.
    /// </summary>
    public class BoardCommunicationViewModel : ViewModelLocal, IBoardCommunicationViewModel
    {
        private readonly IInformedObject[] informedObjects;
        private int progress;
        private string message;
        private bool isShown;

        public BoardCommunicationViewModel()
        {
            var started = new InformedObject(ApplicationEventTypes.LoadStarted);
            started.Informed += (s, a) =>
            {
                var args = a as LoadStartedEventArgs;
                // Progress goes back to 0 before the overlay is shown, so the bar never opens at
                // the last load's value.
                UpdateState(args == null ? string.Empty : args.Target.ToString(), 0);
                IsShown = true;
            };
            var changed = new InformedObject(ApplicationEventTypes.LoadProgressChanged);
            // Passing the current Message keeps the text set at the start. The cast throws if the
            // arguments are of another type.
            changed.Informed += (s, a) => UpdateState(Message, ((LoadProgressChangedEventArgs) a).Progress);
            var ended = new InformedObject(ApplicationEventTypes.LoadEnded);
            ended.Informed += (s, a) => IsShown = false;
            informedObjects = new IInformedObject[] {started, changed, ended};
        }

        public int Progress
        {
            get { return progress; }
        }

        public string Message
        {
            get { return message; }
        }

        public bool IsShown
        {
            get { return isShown; }
            private set
            {
                isShown = value;
                RaisePropertyChanged("IsShown");
            }
        }

        public void UpdateState(string message, int progress)
        {
            // Both fields change before either notice is raised, so a view that reads both sees
            // the new pair.
            this.message = message;
            this.progress = progress;
            RaisePropertyChanged("Message");
            RaisePropertyChanged("Progress");
        }

        public IEnumerable<IInformedObject> InformedObjects
        {
            get { return informedObjects; }
        }
    }
}
