namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using System;
    using System.Globalization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines a command to compare stored RTF attributes
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ConflictEntityDetailViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ConflictEntityDetailViewModelWordCommandsCompareRtfCommand : ViewModelCommand<ViewModel>
    {
        #region  ViewModelCommand Implementations

        /// <summary>
        /// Excutes the command.
        /// </summary>
        /// <param name="contextViewModel">Context ViewModel. Must not be null.</param>
        /// <param name="contextView">Context View</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }

            // CanExecute is checked again here because Execute can be invoked directly without the
            // command framework having asked first; a disabled command then does nothing instead
            // of throwing.
            if (!this.CanExecute(contextViewModel))
            {
                return;
            }

            var conflictEntityDetail = contextViewModel as ConflictEntityDetailViewModel;
            if (conflictEntityDetail == null)
            {
                return;
            }

            var conflictEntityAttribute = conflictEntityDetail.SelectedAttribute;
            // Only attributes whose source and target both hold comparable RTF values are passed
            // on; with no selection or non-RTF values the command silently does nothing.
            if (conflictEntityAttribute == null || !conflictEntityAttribute.HasComparableRtfValues())
            {
                return;
            }

            string entityName = conflictEntityDetail.Name;
            string attributeName = conflictEntityAttribute.Name;
            // The suffix depends on the import type, so source and target files carry distinct,
            // localized labels in their names.
            string sourceFileAttributeSuffix = GetFileAttributeSuffix(conflictEntityDetail, true);
            string targetFileAttributeSuffix = GetFileAttributeSuffix(conflictEntityDetail, false);

            string sourceFileName = GetFileName(entityName, attributeName, sourceFileAttributeSuffix);
            string targetFileName = GetFileName(entityName, attributeName, targetFileAttributeSuffix);

            try
            {
                // Any failure in the comparison is turned into a localized error entry rather than
                // propagating, so the conflict dialog stays usable.
                WordViewService.DocumentLoader.CompareRtfTexts(
                    sourceFileName,
                    conflictEntityAttribute.SourceValue.ValueAsString,
                    targetFileName,
                    conflictEntityAttribute.TargetValue.ValueAsString);
            }
            catch (Exception)
            {
                string message = LocalizationService.BuildMessage(@"WordComponent_Exceptions_UnableToCompareHistoryDocument");
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
            }
        }

        /// <summary>
        /// Checks if the command can be executed
        /// </summary>
        /// <param name="contextViewModel">ViewModel to check</param>
        /// <returns>true for valid command execution</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            var conflictEntityDetail = contextViewModel as ConflictEntityDetailViewModel;
            if (conflictEntityDetail == null)
            {
                return false;
            }

            return conflictEntityDetail.CanCompareRtf;
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Returns attribute suffix for file name (like Source or Target).
        /// </summary>
        /// <param name="conflictEntityDetail">ConflictEntityDetailViewModel for which the suffix should be returned</param>
        /// <param name="source">If true, source suffix is returned, otherwise target suffix.</param>
        /// <returns>Localized attribute suffix</returns>
        private static string GetFileAttributeSuffix(
            ConflictEntityDetailViewModel conflictEntityDetail,
            bool source)
        {
            string importTypeSuffix = conflictEntityDetail.ImportType.GetLocalizationImportTypeSuffix();
            string baseId = source ? "ConflictBrowserDialog_ColumnHeader_Source" : "ConflictBrowserDialog_ColumnHeader_Target";
            // The resource key is the base id followed by the import type suffix, e.g.
            // "ConflictBrowserDialog_ColumnHeader_Source" plus the suffix; invariant culture keeps
            // the key independent of the user's locale.
            return LocalizationService.Localize(string.Format(CultureInfo.InvariantCulture, "{0}{1}", baseId, importTypeSuffix));
        }

        /// <summary>
        /// Returns the file name for the conflict entity attribute.
        /// </summary>
        /// <param name="conflictEntityName">Name of the conflict entity</param>
        /// <param name="propertyName">Property name of the conflict entity</param>
        /// <param name="conflictSource">Type of the conflict entity (e.g. Source or Target)</param>
        /// <returns>The file name</returns>
        private static string GetFileName(string conflictEntityName, string propertyName, string conflictSource)
        {
            // Produces names like "Order_Description (Source)"; entity and attribute names are
            // used as given, so both files differ only in the bracketed part.
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1} ({2})", conflictEntityName, propertyName, conflictSource);
        }

        #endregion
    }
}
