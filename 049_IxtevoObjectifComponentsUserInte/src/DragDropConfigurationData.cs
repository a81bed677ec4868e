using System;
using System.ComponentModel;
using System.Windows;


namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    /// <summary>
    /// class for getting the drag drop configuration
    /// </summary>
    public class DragDropConfigurationData : IWeakEventListener, INotifyPropertyChanged
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DragDropConfigurationData"/> class.
        /// </summary>
        public DragDropConfigurationData()
        {
            // A weak listener subscription, so the configuration manager does not keep this
            // instance alive.
            XmlConfigurationChangedManager.AddListener(XmlConfigurationManager.Instance, this);
        }

        /// <summary>
        /// Finalizer that is called during garbage collection.
        /// </summary>
        ~DragDropConfigurationData()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Release the memory reserved for this <see cref="DragDropConfigurationData"/> instance.
        /// </summary>
        /// <param name="disposing">Indicates whether this method should release managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The listener is removed only on explicit Dispose, never from the finalizer.
            if (disposing)
            {
                XmlConfigurationChangedManager.RemoveListener(XmlConfigurationManager.Instance, this);
            }
        }

        /// <summary>
        /// Release the memory reserved for this <see cref="DragDropConfigurationData"/> instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the Drag/Drop configuration.
        /// </summary>
        /// <value>The Drag/Drop configuration.</value>
        public object Value
        {
            get { return XmlConfigurationManager.Instance.DragDropConfiguration(); }
        }

        #region Implementation of IWeakEventListener

        /// <summary>
        /// Receives the weak event.
        /// </summary>
        /// <param name="managerType">Type of the manager, which ID is XmlConfigurationChanged.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events from other managers are reported as unhandled by returning false.
            if (managerType == typeof(XmlConfigurationChangedManager))
            {
                this.OnXmlConfigurationChanged(sender, e);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when the xml configuration has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnXmlConfigurationChanged(object sender, EventArgs eventArgs)
        {
            // notify other object using the property "Value" that the referenced value has changed
            if (this.PropertyChanged != null)
            {
                // Bindings then re-read Value, which fetches the current configuration from the
                // manager.
                this.PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Sent when the value of this property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
