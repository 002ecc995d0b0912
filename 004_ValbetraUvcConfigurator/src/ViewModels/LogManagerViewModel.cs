/*
 * Base view model for tabs that ask for log data to be loaded and must block a second load while
 * one is running. The constructor creates InformedObject instances for the LoadStarted,
 * LoadFinished and LoadProgressChanged application events and exposes them through
 * InformedObjects. When their Informed events fire, the handlers set or clear isReading. CanLoad
 * reads that flag, so LoadCommand, and any derived command that reuses CanLoad, is disabled
 * between start and finish. Executing the command raises LoadRequestCommand, and the subscriber
 * does the actual read.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Policy;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using Valbetra.Uvc.Core;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public abstract class LogManagerViewModel : CitizenViewModel
    {
        #region Member
        /// <summary>
        /// Command for invoke load event
        /// </summary>
        private readonly ICommand loadCmd;

        /// <summary>
        /// True if in the process of reading
        /// </summary>
        private bool isReading;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="LogManagerViewModel"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        protected LogManagerViewModel(CitizenId id)
            : base(id)
        {
            // CanExecute is CanLoad, which is virtual, so a derived class can tighten the rule.
            loadCmd = new RelayCommand(OnLoad, CanLoad);
            isReading = false;

            // Установим состояние процесса
            InformedObject loadStartedEvent = new InformedObject(ApplicationEventTypes.LoadStarted);
            loadStartedEvent.Informed += LoadStartedInformed;

            InformedObject loadFinishedEvent = new InformedObject(ApplicationEventTypes.LoadFinished);
            loadFinishedEvent.Informed += LoadFinishedInformed;

            InformedObject loadProgressChangedEvent = new InformedObject(ApplicationEventTypes.LoadProgressChanged);
            loadProgressChangedEvent.Informed += LoadProgressChangedInformed;

            // InformedObjects publishes these objects, and that is how code outside this class
            // reaches the handlers attached above.
            infObjs = new InformedObject[]
                    {
                        loadStartedEvent, 
                        loadFinishedEvent, 
                        loadProgressChangedEvent, 
                    };
        }

        #region Properties

        /// <summary>
        /// Occurs when [load request command].
        /// </summary>
        public event LoadRequestCommandEventHandler LoadRequestCommand;

        #region Commands
        /// <summary>
        /// Gets the load command.
        /// </summary>
        /// <value>The load command.</value>
        public ICommand LoadCommand
        {
            get { return this.loadCmd; }
        }
        #endregion

        /// <summary>
        /// Gets the informed objects.
        /// </summary>
        /// <value>The informed objects.</value>
        public IEnumerable<IInformedObject> InformedObjects
        {
            get { return this.infObjs; }
        }

        #endregion

        #region Member

        private readonly IEnumerable<IInformedObject> infObjs;
        #endregion

        void LoadProgressChangedInformed(object sender, InformedEventArgs args)
        {
        }

        /// <summary>
        /// Clears the flag and asks WPF to re-query CanExecute, so bound load buttons re-enable at
        /// once instead of on the next input event.
        /// </summary>
        void LoadFinishedInformed(object sender, InformedEventArgs args)
        {
            isReading = false;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Sets the flag so CanLoad returns false, then re-queries CanExecute so bound load buttons
        /// disable immediately.
        /// </summary>
        void LoadStartedInformed(object sender, InformedEventArgs args)
        {
            isReading = true;
            CommandManager.InvalidateRequerySuggested();
        }

        protected virtual bool CanLoad()
        {
            return !IsReading;
        }

        protected bool IsReading
        {
            get { return this.isReading; }
        }

        protected virtual void OnLoad()
        {
            // With no subscriber the command does nothing; each execution passes a new
            // LoadRequestCommandEventArgs.
            if (this.LoadRequestCommand != null)
            {
                LoadRequestCommandEventArgs args = new LoadRequestCommandEventArgs();
                this.LoadRequestCommand(args);
            }
            
        }
    }
}
