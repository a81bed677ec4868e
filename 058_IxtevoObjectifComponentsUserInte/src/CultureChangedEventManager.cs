/*
 * Delivers LocalizationManager.CultureChanged to listeners through WPF's weak event pattern, so
 * the manager's event does not keep listeners such as LocalizationData alive. AddListener and
 * RemoveListener go through the manager instance from CurrentManager. The base class calls
 * StartListening when a source gains its first listener and StopListening when it loses its last
 * one. OnCultureChanged passes each raised event on to the registered listeners' ReceiveWeakEvent.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    public class CultureChangedEventManager : WeakEventManager
    {
        public static void AddListener(LocalizationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(LocalizationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        void OnCultureChanged(object sender, System.EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        protected override void StartListening(object source)
        {
            LocalizationManager typedSource = source as LocalizationManager;
            if (typedSource != null)
                typedSource.CultureChanged += OnCultureChanged;
        }

        protected override void StopListening(object source)
        {
            LocalizationManager typedSource = source as LocalizationManager;
            if (typedSource != null)
                typedSource.CultureChanged -= OnCultureChanged;
        }

        /// <summary>
        /// The manager is created on first use and registered with the base class, so later calls
        /// get the same instance back.
        /// </summary>
        static CultureChangedEventManager CurrentManager
        {
            get
            {
                System.Type typeFromManagerType = typeof(CultureChangedEventManager);
                CultureChangedEventManager result = (CultureChangedEventManager)GetCurrentManager(typeFromManagerType);
                if (result == null)
                {
                    result = new CultureChangedEventManager();
                    SetCurrentManager(typeFromManagerType, result);
                }
                return result;
            }

        }
    }
}
