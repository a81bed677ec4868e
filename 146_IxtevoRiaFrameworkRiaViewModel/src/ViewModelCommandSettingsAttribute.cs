using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Represents an attribute for custom ViewModelCommands. The command has to be part of the metadata
    /// to be active. Possible return information are kind (which version of the command shall be used; normal, extended), 
    /// special settings for revision handling on the server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelCommandSettingsAttribute : Attribute
    {
        /// <summary>
        /// Gets the type for the View for command execution.
        /// </summary>
        public SupportedExtendedViewModelCommandKind? SupportedExtendedViewModelCommandKind { get; private set; }
        /// <summary>
        /// Gets the type for the View for command execution with revision.
        /// </summary>
        public SupportedExtendedViewModelCommandKind? SupportedExtendedViewModelCommandKindForRevision { get; private set; }
        /// <summary>
        /// Gets the kinds of commands allowed on the view model while a progress report runs; null when not given.
        /// </summary>
        public SupportedViewModelCommandKind? AllowedProgressReportCommandKinds { get; private set; }
        /// <summary>
        /// Gets or sets the kinds of the copy command supported on the view model.
        /// </summary>
        public SupportedExtendedViewModelCommandKind CopyCommandSupport { get; set; }
        /// <summary>
        /// Gets or sets the kinds of the delete command supported on the view model.
        /// </summary>
        public SupportedExtendedViewModelCommandKind DeleteCommandSupport { get; set; }
        /// <summary>
        /// Gets or sets the kinds of the deviance commands supported on the view model.
        /// </summary>
        public SupportedExtendedViewModelCommandKind DevianceCommandSupport { get; set; }

        /// <summary>
        /// Constructs an instance of ViewModelCommandSettingsAttribute.
        /// </summary>
        /// <param name="firstExtensionKind">The supported extended ViewModelCommand kind.</param>
        public ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind firstExtensionKind)
        {
            // The single-kind constructor uses the same kind with and without revision.
            SupportedExtendedViewModelCommandKind = firstExtensionKind;
            SupportedExtendedViewModelCommandKindForRevision = firstExtensionKind;
        }

        /// <summary>
        /// Constructs an instance of ViewModelCommandSettingsAttribute.
        /// </summary>
        /// <param name="supportedExtendedViewModelCommandKind">The supported extended ViewModelCommand kind.</param>
        /// <param name="supportedExtendedViewModelCommandKindForRevision">The supported extended ViewModelCommand kind for revision.</param>
        public ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind supportedExtendedViewModelCommandKind, SupportedExtendedViewModelCommandKind supportedExtendedViewModelCommandKindForRevision)
        {
            SupportedExtendedViewModelCommandKind = supportedExtendedViewModelCommandKind;
            SupportedExtendedViewModelCommandKindForRevision = supportedExtendedViewModelCommandKindForRevision;
        }

        /// <summary>
        /// Constructs an instance of ViewModelCommandSettingsAttribute.
        /// </summary>
        /// <param name="supportedExtendedCommands">The supported extended ViewModelCommand kinds, used with and without revision.</param>
        public ViewModelCommandSettingsAttribute(params SupportedExtendedViewModelCommandKind[] supportedExtendedCommands)
            : this(supportedExtendedCommands.Aggregate(RiaViewModel.SupportedExtendedViewModelCommandKind.None, (kinds, kind) => kinds | kind))
        {
        }

        /// <summary>
        /// Constructs an instance from the kinds that are not allowed: every other kind of allowed is supported.
        /// </summary>
        /// <param name="dontAllowTargeting">The kinds not allowed for commands on the view model itself.</param>
        /// <param name="dontAllowDeviance">The kinds not allowed for commands with revision.</param>
        /// <param name="allowed">The kinds the not allowed ones are taken from.</param>
        public ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind dontAllowTargeting, SupportedExtendedViewModelCommandKind dontAllowDeviance, SupportedExtendedViewModelCommandKind allowed = RiaViewModel.SupportedExtendedViewModelCommandKind.All)
            : this(allowed & ~dontAllowTargeting, allowed & ~dontAllowDeviance)
        {
        }

        /// <summary>
        /// Constructs an instance that names only the kinds of commands allowed while a progress report runs.
        /// </summary>
        /// <param name="allowedProgressReportCommandKinds">The allowed command kinds.</param>
        public ViewModelCommandSettingsAttribute(SupportedViewModelCommandKind allowedProgressReportCommandKinds)
        {
            AllowedProgressReportCommandKinds = allowedProgressReportCommandKinds;
        }

        /// <summary>
        /// Gets the type of the ViewModelCommand setting.
        /// </summary>
        /// <param name="type">The type for which the settings should be get.</param>
        /// <returns>The value of the CommandKind setting. Null if the settings attribute is not present.</returns>
        public static SupportedExtendedViewModelCommandKind? GetSetting(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Inherit is false, so a derived command class does not pick up settings from its
            // base. Nothing is cached, so each call does fresh reflection.
            var settings = type.GetCustomAttributes(typeof(ViewModelCommandSettingsAttribute), false).OfType<ViewModelCommandSettingsAttribute>().FirstOrDefault();

            if (settings != null)
            {
                return settings.SupportedExtendedViewModelCommandKind;
            }

            // Null means the type carries no settings attribute; it does not stand for a default
            // kind.
            return null;
        }

        /// <summary>
        /// Gets the type of the ViewModelCommand setting for version with revision support.
        /// </summary>
        /// <param name="type">The type for which the settings should be get.</param>
        /// <returns>The value of the CommandKind setting. Null if the settings attribute is not present.</returns>
        public static SupportedExtendedViewModelCommandKind? GetSettingForRevision(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var settings = type.GetCustomAttributes(typeof(ViewModelCommandSettingsAttribute), false).OfType<ViewModelCommandSettingsAttribute>().FirstOrDefault();

            if (settings != null)
            {
                // Reads the revision kind, which equals the normal kind unless the two-argument
                // constructor was used.
                return settings.SupportedExtendedViewModelCommandKindForRevision;
            }

            return null;
        }
    }
}
