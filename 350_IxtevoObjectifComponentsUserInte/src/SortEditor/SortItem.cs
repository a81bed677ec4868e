/*
 * Holds one sort criterion, made of a property, a direction and a position. It raises
 * PropertyChanged only when one of them actually changes, and SortEditorControl listens for this
 * to rewrite its sort string.
 */
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SortEditor
{
    class SortItem : INotifyPropertyChanged
    {
        private object _SortProperty;
        public object SortProperty
        {
            get
            {
                return _SortProperty;
            }

            set
            {
                // The != operator on object compares references, so assigning an equal but
                // distinct string still raises the event.
                if (_SortProperty != value)
                {
                    _SortProperty = value;
                    FirePropertyChanged("SortProperty");
                }
            }
        }

        private SortOrder _SortOrder;
        public SortOrder SortOrder
        {
            get
            {
                return _SortOrder;
            }

            set
            {
                if (_SortOrder != value)
                {
                    _SortOrder = value;
                    FirePropertyChanged("SortOrder");
                }
            }
        }

        private int _Position;
        public int Position
        {
            get
            {
                return _Position;
            }

            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        private void FirePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
