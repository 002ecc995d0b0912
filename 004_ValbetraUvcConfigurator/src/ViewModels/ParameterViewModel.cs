namespace Valbetra.Uvc.Configurator.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.Contracts;
    using Valbetra.Uvc.Rtdb;

    /// <summary>
    /// For a given <see cref="ParameterNames"/> a <see cref="ParameterViewModel"/> provides 
    /// two (2) string-like event-driven representations:
    /// <list type="number">
    /// <item>
    /// the <b>value</b>, of the parameter, typically bound to by the system and read-only.
    /// <see cref="Value"/>
    /// </item>
    /// <item>
    /// the <b>editor</b> property, to which the user is expected to bind to.
    /// <see cref="Editor"/>
    /// </item>
    /// Both members are not required to be of type <b>string</b>, however.
    /// </list>
    /// </summary>
    public sealed class ParameterViewModel : ViewModelLocal, IParameterViewModel
    {
        private readonly IRtdbRow row;
        string val;
        string edit;
        bool isSel;
        private readonly String description;
        /// <summary>
        /// Starts true, so a new parameter shows as valid until a rule sets it.
        /// </summary>
        private bool isValid = true;

        /// <summary>
        /// Creates <see cref="ParameterViewModel"/> where the underlying
        /// model <see cref="IRtdbRow"/> is cached and event-driven callbacks
        /// updates the <see cref="Value"/> and <see cref="Editor"/> properties.
        /// </summary>
        /// <param name="row"></param>
        public ParameterViewModel(IRtdbRow row)
        {
            // Checked before any use, because the constructor reads Data and Name from the row.
            if (row == null)
                throw new ArgumentNullException("row");

            this.row = row;
            // Both start from the row's current data. Later changes from the row reach only Value,
            // never Editor.
            this.Editor = this.Value = this.row.Data.ToString();

            // This only updates Value, so text the user has typed in Editor is not overwritten.
            // The row's event keeps a reference to this view model for as long as the row lives.
            this.row.Changed += (r) =>
            {
                Value = r.Data.ToString();
            };

            var key = this.row.Name.ToString();

            try
            {
                // ResourceManager.GetString returns null for a key it does not have, so
                // Description can be null as well as empty.
                this.description = Valbetra.Uvc.Rtdb.Properties.Resources.ResourceManager.GetString(key);
            }
            catch
            {
                // If the resource lookup throws, the description becomes an empty string and
                // construction still succeeds.
                this.description = string.Empty;
            }
        }

        /// <summary>
        /// The underlying Parameter cached in this view model.
        /// </summary>
        public ParameterNames ParamName
        {
            get { return row.Name; }
        }

        /// <summary>
        /// For convenience we name the parameter by its enum value, name, repackaged as string.
        /// <seealso cref="ParamName"/>
        /// <seealso cref="ParameterNames.ToString()"/>
        /// </summary>
        public string Name
        {
            get { return this.ParamName.ToString(); }
        }

        /// <summary>
        /// The value in text form representing the data-state of the underlying
        /// RTDB parameter, cached in this view-model.
        /// 
        /// <para>Only providing a callback via <see cref="IRtdbRow.Changed"/> will cause this
        /// property to properly report event-driven values.</para>
        /// 
        /// <para>
        /// Note that although the public setter may be bound to by the UI (see editor - <see cref="Editor"/>) the data 
        /// state will remain unchanged until the user explicitly calls <see cref="ViewModel.Commit"/>.
        /// </para>
        /// </summary>
        public string Value
        {
            get { return val; }
            private set
            {
                // Skips the notification when the text is unchanged, so repeated Changed events
                // with the same data raise nothing.
                if(val == value)
                    return;
                val = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// The same as <see cref="Value"/>, but the property is writeable and expected to be bound to an UI editor.
        /// <para>
        /// When <see cref="Editor"/> is assigned, the underlying <see cref="IRtdbRow"/> is not updated until
        /// the user explicitly calls <see cref="ViewModel.Commit"/>.
        /// </para>
        /// </summary>
        public string Editor
        {
            get { return edit; }
            set
            {
                // Unlike Value, this raises a notification on every assignment, even when the text
                // is the same.
                edit = value;
                RaisePropertyChanged("Editor");
            }
        }

        /// <summary>
        /// Returns true if this parameter is the result of a valid evaluation procedure,
        /// typically from the <see cref="ParameterValidationRule"/> class.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                isValid = value;
                RaisePropertyChanged("IsValid");
                // IsInvalid has no setter and is derived from isValid, so it must be announced
                // here. Otherwise bindings to it keep the old value.
                RaisePropertyChanged("IsInvalid");
            }
        }

        /// <summary>
        /// Opposite of <see cref="IsValid"/>.
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return !isValid;
            }
        }

        /// <summary>
        /// By a filter to the UI, one may select which parameters will be displayed.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSel;
            }
            set
            {
                isSel = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Access to the underlying model row in <see cref="IRtdbTable"/>.
        /// </summary>
        public IRtdbRow Row
        {
            get { return this.row; }
        }

        /// <summary>
        /// Retrieves the parameter description from the loaded resource.
        /// </summary>
        public string Description
        {
            get { return this.description; }
        }
    }
}
