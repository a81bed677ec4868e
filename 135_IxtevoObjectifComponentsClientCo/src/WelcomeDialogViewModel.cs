/*
 * Backs the welcome dialog with three values: whether it opens on startup, a startup media URI and
 * the application name. The constructor reads the flag and URI from the startup configuration
 * classes and builds the name from the entry assembly's version. Every setter stores a changed
 * value, revalidates all three and then notifies, and none of the checks ever sets an error. Save
 * writes only the open-on-startup flag back through StartupConfigurationWriter.
 */
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels
{
    [ViewModel(typeof(WelcomeDialogViewData))]
    public class WelcomeDialogViewModel : ValidatingViewModel
    {
        public WelcomeDialogViewModel()
        {
            // These go through the setters, so each value that differs from its default (null or
            // false) runs Validate and raises a notification. A later CopyFromViewData overwrites
            // all three.
            StartupMediaUri = StartupMediaConfiguration.GetStartupMediaUri();
            OpenOnStartup = StartupConfigurationReader.GetOpenWelcomeDialogOnStartup();
            ApplicationName = GetApplicationName();
        }

        private string GetApplicationName()
        {
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var major = assemblyName.Version.Major;
            var minor = assemblyName.Version.Minor;
            var formattedName = $"{assemblyName.Name} {major}.{minor}";
            return formattedName;
        }

        /// <summary>
        /// Runs the three checks tied to the public properties; each passes a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateOpenOnStartup();
            ValidateStartupMediaUri();
            ValidateApplicationName();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var welcomeDialogViewData =
                (WelcomeDialogViewData)viewData;
            OpenOnStartup = welcomeDialogViewData.OpenOnStartup;
            StartupMediaUri = welcomeDialogViewData.StartupMediaUri;
            ApplicationName = welcomeDialogViewData.ApplicationName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var welcomeDialogViewData =
                (WelcomeDialogViewData)viewData;
            welcomeDialogViewData.OpenOnStartup = OpenOnStartup;
            welcomeDialogViewData.StartupMediaUri = StartupMediaUri;
            welcomeDialogViewData.ApplicationName = ApplicationName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        private bool _openOnStartup;

        public bool OpenOnStartup
        {
            get { return _openOnStartup; }
            set
            {
                // An unchanged flag returns early. A new one is validated before listeners are
                // told of it.
                if (_openOnStartup != value)
                {
                    _openOnStartup = value;
                    Validate();
                    FirePropertyChanged(nameof(OpenOnStartup));
                }
            }
        }

        private void ValidateOpenNextTime()
        {
            string error = null;

            SetValidationError("OpenNextTime", error);
        }

        private void ValidateOpenOnStartup()
        {
            string error = null;

            SetValidationError(nameof(OpenOnStartup), error);
        }

        private string _startupMediaUri;

        public string StartupMediaUri
        {
            get { return _startupMediaUri; }
            set
            {
                // Same store, validate, notify order as the other setters, compared with string
                // inequality.
                if (_startupMediaUri != value)
                {
                    _startupMediaUri = value;
                    Validate();
                    FirePropertyChanged(nameof(StartupMediaUri));
                }
            }
        }

        private void ValidateStartupMediaUri()
        {
            string error = null;

            SetValidationError(nameof(StartupMediaUri), error);
        }

        private string _applicationName;

        public string ApplicationName
        {
            get { return _applicationName; }
            set
            {
                if (_applicationName != value)
                {
                    _applicationName = value;
                    Validate();
                    FirePropertyChanged("ApplicationName");
                }
            }
        }

        private void ValidateApplicationName()
        {
            string error = null;

            SetValidationError("ApplicationName", error);
        }

        public void Save()
        {
            // Only the startup flag is persisted here. Changes to StartupMediaUri or
            // ApplicationName are not written by this method.
            StartupConfigurationWriter.SetOpenWelcomeDialogOnStartup(_openOnStartup);
        }
    }
}
