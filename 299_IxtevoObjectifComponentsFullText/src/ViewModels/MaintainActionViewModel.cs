/*
 * Wraps a ManagementAction with its display text and an enabled flag, raising a property-change
 * notification whenever any of the three changes through its setter. IsEnabled starts false until
 * it is set.
 */
using System;

using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    public class MaintainActionViewModel : ObservableObject
    {
        private ManagementAction _action;
        private string _actionDisplayString;
        private bool _isEnabled;

        /// <summary>
        /// Writes the fields directly, bypassing the setters, so construction raises no change
        /// notifications.
        /// </summary>
        public MaintainActionViewModel(ManagementAction action, string actionDisplayString)
        {
            _action = action;
            _actionDisplayString = actionDisplayString;
        }

        public ManagementAction Action
        {
            get { return _action; }
            set
            {
                if (_action == value)
                {
                    return;
                }
                _action = value;
                FirePropertyChanged("Action");
            }
        }

        public string ActionDisplayString
        {
            get { return _actionDisplayString; }
            set
            {
                if (_actionDisplayString == value)
                {
                    return;
                }
                _actionDisplayString = value;
                FirePropertyChanged("ActionDisplayString");
            }
        }

        /// <summary>
        /// Because the field starts false, only setting it to true raises the first notification.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                FirePropertyChanged("IsEnabled");
            }
        }
    }
}
