/*
 * Binding source for one localization key. Value asks LocalizationManager.Instance to localize the
 * key on every read with the default placeholder behaviour, so a missing key shows as "@key@".
 * Construction registers the object as a weak CultureChanged listener. On a culture change
 * ReceiveWeakEvent raises PropertyChanged for Value, and any binding on Value reads the text
 * again. Dispose(true) removes the registration; the finalizer path does not.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    /// <summary>
    /// See MSDN: http://msdn2.microsoft.com/en-us/library/system.windows.weakeventmanager.aspx
    /// </summary>
    public class LocalizationData : IWeakEventListener, INotifyPropertyChanged
    {
        public LocalizationData(string localizationKey)
        {
            _localizationKey = localizationKey;
            CultureChangedEventManager.AddListener(LocalizationManager.Instance, this);
        }

        ~LocalizationData()
        {
            Dispose(false);
        }

        public object Value
        {
            get
            {
                return LocalizationManager.Instance.Localize(_localizationKey);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CultureChangedEventManager.RemoveListener(LocalizationManager.Instance, this);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning true tells the weak event system that the event was handled. Events from
            // any other manager are declined with false.
            if (managerType == typeof(CultureChangedEventManager))
            {
                OnCultureChanged(sender, e);
                return true;
            }
            return false;
        }

        #endregion

        void OnCultureChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        readonly string _localizationKey;
    }
}
