/*
 * Shared base for these view models. It raises PropertyChanged and keeps one validation message
 * per property name for WPF's IDataErrorInfo binding. Subclasses record or clear errors through
 * SetValidationError, which also raises change events so bound controls reread their error state.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Holds only properties that currently have an error; an entry is removed as soon as its
        /// error clears.
        /// </summary>
        private Dictionary<string, string> _validationErrors = new Dictionary<string, string>();
        public virtual bool IsValid
        {
            get
            {
                return _validationErrors.Count == 0;
            }
        }

        /// <summary>
        /// Properties without an error return an empty string, which IDataErrorInfo treats as
        /// valid.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string messageForColumn;
                _validationErrors.TryGetValue(columnName, out messageForColumn);
                return messageForColumn ?? string.Empty;
            }
        }

        string IDataErrorInfo.Error
        {
            get
            {
                if(_validationErrors.Count > 0)
                {
                    return "Die Daten sind ungültig.";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A null or empty message removes the property's error. Any other text stores it,
        /// replacing an older message.
        /// </summary>
        protected void SetValidationError(string propertyName, string validationError)
        {
            bool oldValidationState = IsValid;
            bool isKnownPropertyName = !_validationErrors.ContainsKey(propertyName);
            bool newValidationStateIsValid = string.IsNullOrEmpty(validationError);
            if(newValidationStateIsValid)
            {
                _validationErrors.Remove(propertyName);
            }
            else
            {
                _validationErrors[propertyName] = validationError;
            }
            // Raises the property only when its error state flips: a new error on a property that
            // had none, or a cleared error on one that had one. Replacing one message with another
            // raises nothing.
            if(isKnownPropertyName != newValidationStateIsValid)
            {
                FirePropertyChanged(propertyName);
            }
            // IsValid is raised when the dictionary goes from empty to non-empty or back.
            if(oldValidationState != IsValid)
            {
                FirePropertyChanged("IsValid");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns quietly when there are no subscribers. Otherwise it invokes a clone of the
        /// handler chain with this object as sender.
        /// </summary>
        public void FirePropertyChanged(string changedPropertyName)
        {
            if(PropertyChanged == null)
            {
                return;
            }
            ((PropertyChangedEventHandler)PropertyChanged.Clone()).Invoke(this, new PropertyChangedEventArgs(changedPropertyName));
        }
    }
}
