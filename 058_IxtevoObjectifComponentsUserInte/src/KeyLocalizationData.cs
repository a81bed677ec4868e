using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

using JetBrains.Annotations;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    [UsedImplicitly]
    public class KeyLocalizationData : IWeakEventListener, INotifyPropertyChanged
    {
        private string? _localizationKey;

        // ReSharper disable once MemberCanBePrivate.Global
        public KeyLocalizationData()
        {
            // Registers through the weak event manager, so the manager does not keep this object
            // alive and it can still be finalized while subscribed.
            CultureChangedEventManager.AddListener(LocalizationManager.Instance, this);
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which never unsubscribes, because the weak listener
        /// needs no explicit removal when collected.
        /// </summary>
        ~KeyLocalizationData()
        {
            Dispose(false);
        }

        [UsedImplicitly]
        public string? LocalizationKey {
            get => _localizationKey;
            set {
                if (_localizationKey == value)
                {
                    return;
                }

                _localizationKey = value;
                NotifyPropertyChanged(nameof(LocalizationKey));
                // LocalizedValue is computed from the key, so bindings to it must be told to
                // re-read whenever the key changes.
                NotifyPropertyChanged(nameof(LocalizedValue));
            }
        }

        /// <summary>
        /// The Localized version of the <see cref="KeyLocalizationData.LocalizationKey"/>.
        /// If the key is null, this property returns <see cref="string.Empty"/>.
        /// If localization fails for any reason, this property returns the key itself.
        /// </summary>
        [UsedImplicitly]
        public string LocalizedValue => SafeGetLocalizedString();

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Returns false for any other manager type so that WPF reports the event as unhandled;
        /// only a culture change refreshes the text.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object? sender, EventArgs e)
        {
            if (managerType != typeof(CultureChangedEventManager))
            {
                return false;
            }

            // The key is unchanged, but its translation depends on the active culture, so only
            // LocalizedValue is raised.
            NotifyPropertyChanged(nameof(LocalizedValue));
            return true;
        }

        /// <summary>
        /// Unsubscribes from the CultureChangedEventManager.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CultureChangedEventManager.RemoveListener(LocalizationManager.Instance, this);
            }
        }

        /// <summary>
        /// Public Dispose to call from consumer code.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The listener is already removed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the localized string representation of the specified localization key.
        /// </summary>
        /// <returns>The localized string representation of the specified localization key. If the key is null, an empty string is returned.</returns>
        private string SafeGetLocalizedString()
        {
            if (_localizationKey == null)
            {
                return string.Empty;
            }

            // Any failure, including a result that is not a string and so fails the cast, falls
            // back to showing the raw key.
            try
            {
                return (string) LocalizationManager.Instance.Localize(_localizationKey, true, false, false);
            }
            catch // Avoid crash.
            {
                // Just leave the key, it will 'be visible everywhere' in the UI.
                return _localizationKey;
            }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new(propertyName));
        }
    }
}
