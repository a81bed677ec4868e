/*
 * Edits the settings that attach a document template to a stereotype as a context-menu command:
 * template, menu group and weight, icon, export format, target product, and German and English
 * command labels. CopyFromViewData loads the view data through the setters, splits the stored
 * localization XML into the two language fields, and defaults an empty group name. CopyToViewData
 * writes the editable values back and rebuilds the localization XML from the two language fields.
 * Each public setter calls Validate, which runs one check per property; every check hands
 * SetValidationError a null error for its property. GetObservedEntityIds reports the non-null
 * entity, template, stereotype and target-product ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using log4net;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// The attribute pairs this view model with DocumentTemplateForStereotypeViewData, the type
    /// both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(DocumentTemplateForStereotypeViewData))]
    public class DocumentTemplateForStereotypeViewModel : ValidatingViewModel
    {
        #region DocumentTemplateName

        private string _documentTemplateName;
        public string DocumentTemplateName
        {
           get
           {
               return _documentTemplateName;
           }
           internal set
           {
               if (_documentTemplateName != value)
               {
                   _documentTemplateName = value;
                   FirePropertyChanged("DocumentTemplateName");
               }
           }
        }

        #endregion

        #region DocumentTemplateId

        private EntityId _documentTemplateId;
        public EntityId DocumentTemplateId
        {
            get
            {
                return _documentTemplateId;
            }
            set
            {
                // The field is stored and Validate runs on every assignment, even an unchanged
                // one, because the change test comes after them.
                var oldValue = _documentTemplateId;
                _documentTemplateId = value;
                Validate();
                // Notifies on null to non-null, never on null to null, and from a non-null old
                // value unless EqualsIgnoreVersion matches, so a version-only difference stays
                // silent.
                if(oldValue == null && _documentTemplateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_documentTemplateId))
                {
                    FirePropertyChanged("DocumentTemplateId");
                }
            }
        }

        #endregion

        #region CommandContextMenuGroupName

        private string _commandContextMenuGroupName;
        public string CommandContextMenuGroupName
        {
            get
            {
                return _commandContextMenuGroupName;
            }
            set
            {
                // Validate runs before the notification, so listeners reacting to the change
                // already see updated validation state.
                if (_commandContextMenuGroupName != value)
                {
                    _commandContextMenuGroupName = value;
                    Validate();
                    FirePropertyChanged("CommandContextMenuGroupName");
                }
            }
        }

        #endregion

        #region CommandContextMenuWeight

        private long _commandContextMenuWeight;
        public long CommandContextMenuWeight
        {
            get
            {
                return _commandContextMenuWeight;
            }
            set
            {
                // Equal numbers return without validating or notifying.
                if (_commandContextMenuWeight != value)
                {
                    _commandContextMenuWeight = value;
                    Validate();
                    FirePropertyChanged("CommandContextMenuWeight");
                }
            }
        }

        #endregion

        #region CommandEnglishLocalization

        private string _commandEnglishLocalization;
        public string CommandEnglishLocalization
        {
            get
            {
                return _commandEnglishLocalization;
            }
            set
            {
                // An equal value returns early, skipping Validate and the notification. This field
                // reaches the view data only through BuildAndSerializeLocalizations in
                // CopyToViewData.
                if (_commandEnglishLocalization == value)
                {
                    return;
                }

                _commandEnglishLocalization = value;
                Validate();
                FirePropertyChanged("CommandEnglishLocalization");
            }
        }

        #endregion

        #region CommandGermanLocalization

        private string _commandGermanLocalization;
        public string CommandGermanLocalization
        {
            get
            {
                return _commandGermanLocalization;
            }
            set
            {
                // Same early return as the English label; the value is saved only by being
                // serialized together with the English label in CopyToViewData.
                if (_commandGermanLocalization == value)
                {
                    return;
                }

                _commandGermanLocalization = value;
                Validate();
                FirePropertyChanged("CommandGermanLocalization");
            }
        }

        #endregion

        #region CommandLocalizations

        private string _commandLocalizations;
        /// <summary>
        /// Holds the raw localization XML as loaded. CopyToViewData writes the XML built from the
        /// two language fields instead of this value.
        /// </summary>
        public string CommandLocalizations
        {
            get
            {
                return _commandLocalizations;
            }
            set
            {
                if (_commandLocalizations != value)
                {
                    _commandLocalizations = value;
                    Validate();
                    FirePropertyChanged("CommandLocalizations");
                }
            }
        }

        #endregion

        #region CommandIcon

        private byte[] _commandIcon;
        public byte[] CommandIcon
        {
            get
            {
                return _commandIcon;
            }
            set
            {
                // Arrays compare by reference, so assigning a new array with the same bytes still
                // validates and notifies.
                if (_commandIcon != value)
                {
                    _commandIcon = value;
                    Validate();
                    FirePropertyChanged("CommandIcon");
                }
            }
        }

        #endregion

        #region ExportFormatExtension

        private FileExtensionKind _exportFormatExtension;
        public FileExtensionKind ExportFormatExtension
        {
            get
            {
                return _exportFormatExtension;
            }
            set
            {
                if (_exportFormatExtension != value)
                {
                    _exportFormatExtension = value;
                    Validate();
                    FirePropertyChanged("ExportFormatExtension");
                }
            }
        }

        #endregion

        /// <summary>
        /// This constructor is used to instantiate the viewmodel by the containing workspace.
        /// </summary>
        public DocumentTemplateForStereotypeViewModel()
        {
        }

        /// <summary>
        /// Validate all properties
        /// </summary>
        protected override void Validate()
        {
            // Runs all thirteen checks whatever property changed, so one assignment refreshes the
            // error state of every property.
            ValidateDocumentTemplateName();
            ValidateDocumentTemplateId();
            ValidateCommandContextMenuGroupName();
            ValidateCommandContextMenuWeight();
            ValidateCommandLocalizations();
            ValidateCommandIcon();
            ValidateExportFormatExtension();
            ValidateStereoTypeName();
           ValidateStereoTypeId();
           ValidateTargetDirectoryProductName();
           ValidateTargetDirectoryProductId();
           ValidateCommandEnglishLocalization();
           ValidateCommandGermanLocalization();
        }



        private void ValidateDocumentTemplateName()
        {
            // The error stays null, so SetValidationError always receives null for
            // DocumentTemplateName; the other checks below follow the same pattern.
            string error = null;
            SetValidationError("DocumentTemplateName", error);
        }



        private void ValidateDocumentTemplateId()
        {
            string error = null;
            SetValidationError("DocumentTemplateId", error);
        }



        private void ValidateCommandContextMenuGroupName()
        {
            string error = null;
            SetValidationError("CommandContextMenuGroupName", error);
        }



        private void ValidateCommandContextMenuWeight()
        {
            string error = null;
            SetValidationError("CommandContextMenuWeight", error);
        }



        private void ValidateCommandLocalizations()
        {
            string error = null;
            SetValidationError("CommandLocalizations", error);
        }



        private void ValidateCommandIcon()
        {
            string error = null;
            SetValidationError("CommandIcon", error);
        }



        private void ValidateExportFormatExtension()
        {
            string error = null;
            SetValidationError("ExportFormatExtension", error);
        }

        /// <summary>
        /// This method is used to copy properties from view data to viewmodel.
        /// </summary>
        /// <param name="viewData">viewdata to read from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The direct cast throws InvalidCastException if another view data type is passed.
            var documenttemplateforstereotypeViewData = (DocumentTemplateForStereotypeViewData)viewData;
            // DocumentTemplateName uses an internal setter without Validate. Most of the following
            // assignments use public setters, so loading can run the full Validate several times.
            DocumentTemplateName = documenttemplateforstereotypeViewData.DocumentTemplateName;
            DocumentTemplateId = documenttemplateforstereotypeViewData.DocumentTemplateId;
            CommandContextMenuGroupName = documenttemplateforstereotypeViewData.CommandContextMenuGroupName;
            CommandContextMenuWeight = documenttemplateforstereotypeViewData.CommandContextMenuWeight;
            CommandLocalizations = documenttemplateforstereotypeViewData.CommandLocalizations;
            CommandIcon = documenttemplateforstereotypeViewData.CommandIcon;
            ExportFormatExtension = documenttemplateforstereotypeViewData.ExportFormatExtension;
            StereoTypeName = documenttemplateforstereotypeViewData.StereoTypeName;
            StereoTypeId = documenttemplateforstereotypeViewData.StereoTypeId;
           TargetDirectoryProductName = documenttemplateforstereotypeViewData.TargetDirectoryProductName;
           TargetDirectoryProductId = documenttemplateforstereotypeViewData.TargetDirectoryProductId;

            // Writing through out parameters into the backing fields bypasses the setters, so no
            // validation or notification happens here. That is why the next two lines raise the
            // change events by hand.
            DeserializeLocalizations(CommandLocalizations, out _commandGermanLocalization, out _commandEnglishLocalization);
            this.FirePropertyChanged(nameof(CommandEnglishLocalization));
            this.FirePropertyChanged(nameof(CommandGermanLocalization));

            // A null or empty group name is replaced by "ManipulativeCommands" through the setter,
            // which validates and notifies. Because of this, CopyToViewData writes that default
            // back even if the view data held none.
            if (string.IsNullOrEmpty(CommandContextMenuGroupName))
            {
                CommandContextMenuGroupName = "ManipulativeCommands";
            }
        }

        /// <summary>
        /// This method is used to copy properties from viewmodel to view data.
        /// </summary>
        /// <param name="viewData">viewdata to write to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Same cast as in CopyFromViewData; it throws for any other view data type.
            var documenttemplateforstereotypeViewData = (DocumentTemplateForStereotypeViewData)viewData;
            // Only the ids and editable settings are written; DocumentTemplateName and
            // StereoTypeName are left as the view data already holds them.
            documenttemplateforstereotypeViewData.DocumentTemplateId = DocumentTemplateId;
            documenttemplateforstereotypeViewData.CommandContextMenuGroupName = CommandContextMenuGroupName;
            documenttemplateforstereotypeViewData.CommandContextMenuWeight = CommandContextMenuWeight;
            documenttemplateforstereotypeViewData.CommandLocalizations = CommandLocalizations;
            documenttemplateforstereotypeViewData.CommandIcon = CommandIcon;
            documenttemplateforstereotypeViewData.ExportFormatExtension = ExportFormatExtension;
            documenttemplateforstereotypeViewData.StereoTypeId = StereoTypeId;
           documenttemplateforstereotypeViewData.TargetDirectoryProductName = TargetDirectoryProductName;
           documenttemplateforstereotypeViewData.TargetDirectoryProductId = TargetDirectoryProductId;

            // This replaces the CommandLocalizations value assigned a few lines earlier, so the
            // saved XML always comes from the German and English fields.
            documenttemplateforstereotypeViewData.CommandLocalizations = BuildAndSerializeLocalizations(
                this.CommandGermanLocalization,
                this.CommandEnglishLocalization);
        }

        private void DeserializeLocalizations(string localizationsXml, out string germanLocalization, out string englishLocalization)
        {
            // Both outputs start as empty strings, so every early return leaves them assigned and
            // non-null.
            germanLocalization = string.Empty;
            englishLocalization = string.Empty;

            // Null or empty XML yields two empty labels without attempting to parse.
            if(string.IsNullOrEmpty(localizationsXml))
            {
                return;
            }

            UserDefinedCommandLocalizations commandLocalizations = null;

            // Any exception from FromXml is swallowed and commandLocalizations stays null.
            // Malformed XML therefore yields two empty labels instead of failing the load.
            try
            {
                commandLocalizations = UserDefinedCommandLocalizations.FromXml(localizationsXml);
            }
            catch
            {
                // Exceptions go here in case of invalid/outdated saved xml.
                // Don't throw, continue with empty values, overwrite saved XML if OK is pressed
            }

            if(commandLocalizations == null)
            {
                return;
            }

            // The parsed values replace the empty defaults only after parsing produced an object.
            germanLocalization = commandLocalizations.GermanLocalization;
            englishLocalization = commandLocalizations.EnglishLocalization;
        }

        /// <summary>
        /// Builds a new localizations object from the two labels as given and returns its ToXml
        /// text; for example "Drucken" and "Print" produce one XML string carrying both.
        /// </summary>
        private string BuildAndSerializeLocalizations(string germanLocalization, string englishLocalization)
        {
            UserDefinedCommandLocalizations result = new UserDefinedCommandLocalizations()
            {
                GermanLocalization = germanLocalization,
                EnglishLocalization = englishLocalization,
            };

            return result.ToXml();
        }

        /// <summary>
        /// Returns all ids of observed entity.
        /// </summary>
        /// <returns>Enumeration of all queryied EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator re-read on each enumeration. It yields the non-null ids in the order
            // entity, template, stereotype, target product.
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(DocumentTemplateId != null)
            {
                yield return DocumentTemplateId;
            }

            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if(TargetDirectoryProductId != null)
            {
                yield return TargetDirectoryProductId;
            }
        }

        #region StereoTypeName

        private string _stereoTypeName;
        /// <summary>
        /// Set only within the assembly; unlike the public setters it does not call Validate,
        /// although Validate still checks it.
        /// </summary>
        public string StereoTypeName
        {
           get
           {
               return _stereoTypeName;
           }
           internal set
           {
               if (_stereoTypeName != value)
               {
                   _stereoTypeName = value;
                   FirePropertyChanged("StereoTypeName");
               }
           }
        }

        #endregion

        #region StereoTypeId

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Stores the new id and validates before the change test, so Validate runs even
                // when the id is unchanged.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Notifies on null to non-null, never on null to null, and from a non-null old
                // value unless EqualsIgnoreVersion matches.
                if(oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion

        private void ValidateStereoTypeName()
        {
            // SetValidationError always receives a null error for StereoTypeName.
            string error = null;
            SetValidationError("StereoTypeName", error);
        }


        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }


        #region TargetDirectoryProductName

        private string _targetDirectoryProductName;
        public string TargetDirectoryProductName
        {
           get
           {
               return _targetDirectoryProductName;
           }
           set
           {
               // A value-equal string returns without validating; otherwise Validate runs before
               // the notification.
               if (_targetDirectoryProductName != value)
               {
                   _targetDirectoryProductName = value;
                   Validate();
                   FirePropertyChanged("TargetDirectoryProductName");
               }
           }
        }

        #endregion

        #region TargetDirectoryProductId

        private EntityId _targetDirectoryProductId;
        public EntityId TargetDirectoryProductId
        {
            get
            {
                return _targetDirectoryProductId;
            }
            set
            {
                // Same order as the other id setters: store, validate, then notify only on a
                // change that EqualsIgnoreVersion does not treat as equal.
                var oldValue = _targetDirectoryProductId;
                _targetDirectoryProductId = value;
                Validate();
                if(oldValue == null && _targetDirectoryProductId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetDirectoryProductId))
                {
                    FirePropertyChanged("TargetDirectoryProductId");
                }
            }
        }

        #endregion

        private void ValidateTargetDirectoryProductName()
        {
            // Passes a null error for TargetDirectoryProductName on every Validate run.
            string error = null;
            SetValidationError("TargetDirectoryProductName", error);
        }


        private void ValidateTargetDirectoryProductId()
        {
            string error = null;
            SetValidationError("TargetDirectoryProductId", error);
        }

        private void ValidateCommandEnglishLocalization()
        {
            string error = null;
            // The key comes from nameof, so it follows a rename of the property, unlike the string
            // literals used by the other checks.
            SetValidationError(nameof(CommandEnglishLocalization), error);
        }

        private void ValidateCommandGermanLocalization()
        {
            string error = null;
            SetValidationError(nameof(CommandGermanLocalization), error);
        }
    }
}
