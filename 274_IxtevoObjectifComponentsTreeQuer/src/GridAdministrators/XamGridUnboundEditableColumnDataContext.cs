/*
 * A data context for an editable unbound XamGrid cell that exposes the row's data object, the cell
 * value and the column key. Each setter returns early when the value is unchanged, so
 * notifications are raised only on real changes. The setters are protected internal, so only
 * derived types or code in the same assembly can assign them.
 */
using Infragistics.Controls.Grids;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    public class XamGridUnboundEditableColumnDataContext : UnboundColumnDataContext
    {
        private object _rowData;
        private object _value;
        private string _columnKey;

        public object RowData
        {
            get { return _rowData; }
            protected internal set
            {
                // For object-typed properties == compares references. A boxed value equal in
                // content but held in a different instance still counts as a change and raises a
                // notification.
                if (_rowData == value)
                {
                    return;
                }
                _rowData = value;
                OnPropertyChanged("RowData");
            }
        }

        public object Value
        {
            get { return _value; }
            protected internal set
            {
                if (_value == value)
                {
                    return;
                }
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public string ColumnKey
        {
            get { return _columnKey; }
            protected internal set
            {
                // For strings == compares content, so assigning identical text again raises no
                // notification.
                if (_columnKey == value)
                {
                    return;
                }
                _columnKey = value;
                OnPropertyChanged("ColumnKey");
            }
        }

        /// <summary>
        /// Raises this class's own PropertyChanged event and the one declared on the base class,
        /// so listeners on either event are notified.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// This is a separate event declared on this class. OnPropertyChanged raises it before
        /// calling the base implementation.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
