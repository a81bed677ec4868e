/*
 * Adds per-property validation on top of ObservableObject by keeping one error message per
 * property name and exposing the messages through IDataErrorInfo. SetValidationError records or
 * removes a message. It raises a change notification for that property, and for IsValid, only when
 * their validity actually flips, so repeated calls with the same outcome stay silent.
 */
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    public class ValidableObject : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// The key is the property name and the value its message; a key being present means that
        /// property is invalid.
        /// </summary>
        private Dictionary<string, string> _validationErrors = new Dictionary<string, string>();

        /// <summary>
        /// A null or empty message clears the entry. For example, setting an error on a valid
        /// property while no other errors exist raises both that property name and IsValid. Setting
        /// another message on a property that is already invalid only replaces the text and raises
        /// nothing.
        /// </summary>
        protected void SetValidationError(string propertyName, string validationError)
        {
            bool wasValid = IsValid;
            bool wasPropertyValid = !_validationErrors.ContainsKey(propertyName);
            bool isPropertyValid = string.IsNullOrEmpty(validationError);

            if (isPropertyValid)
                _validationErrors.Remove(propertyName);
            else
                _validationErrors[propertyName] = validationError;

            if (wasPropertyValid != isPropertyValid)
                FirePropertyChanged(propertyName);

            if (wasValid != IsValid)
                FirePropertyChanged("IsValid");
        }

        /// <summary>
        /// Non-empty whenever any error is recorded, with one fixed summary text no matter which
        /// properties failed.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                if (_validationErrors.Count <= 0)    // data is valid?
                    return string.Empty;
                return "Die Daten sind ungültig.";
            }
        }

        /// <summary>
        /// Returns the recorded message for that property name, or an empty string when there is
        /// none.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string validationError;
                if (_validationErrors.TryGetValue(columnName, out validationError))
                    return validationError;
                return string.Empty;
            }
        }

         /// <summary>
         /// SetValidationError reads this value before and after a change to decide whether to
         /// raise IsValid, so an override changes when that notification fires.
         /// </summary>
         public virtual bool IsValid
        {
            get { return _validationErrors.Count == 0; }
        }

        
    }
}
