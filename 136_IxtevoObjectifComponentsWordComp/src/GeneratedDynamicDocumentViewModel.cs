/*
 * Holds the generated document returned by the GenerateDocument operation: its name, the product
 * it is uploaded into and its export format. CopyFromViewData fills the properties through their
 * setters, so each assignment reruns Validate and may raise PropertyChanged. OpenDocumentAndUpload
 * then chooses a DOCX or PDF route on the static WordViewService.DocumentLoader; that loader must
 * be assigned before the call, or nothing happens.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.WordComponent.WordViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels;

/// <summary>
///     ViewModel for a generated dynamic document.
/// </summary>
[ViewModel(typeof(GeneratedDynamicDocumentViewData))]
public class GeneratedDynamicDocumentViewModel : ValidatingViewModel, IGeneratedDynamicDocument
{
    #region Fields

    private string _name;

    private EntityId _targetDirectoryProductId;

    private FileExtensionKind _exportFormatExtension;

    #endregion

    #region Public properties

    public string Name
    {
        get => _name;
        set
        {
            if (_name != value)
            {
                var oldDocValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged(nameof(Name));
            }
        }
    }

    #endregion

    public GeneratedDynamicDocumentViewModel()
    {
    }

    /// <summary>
    /// Runs all three per-property validators, so changing one property refreshes the validation
    /// state of every property.
    /// </summary>
    protected override void Validate()
    {
        ValidateName();
        ValidateTargetDirectoryProductId();
        ValidateExportFormatExtension();
    }

    #region Document composing properties

    private void ValidateName()
    {
        var validationError = (string)null;

        SetValidationError(nameof(Name), validationError);
    }

    #endregion

    #region CopyFromViewData & CopyToViewData

    /// <summary>
    /// The direct cast throws InvalidCastException for any other view data type. The assignments go
    /// through the property setters, so each one validates and notifies listeners.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var genDocVD = (GeneratedDynamicDocumentViewData)viewData;

        Name = genDocVD.Name;
        TargetDirectoryProductId = genDocVD.TargetDirectoryProductId;
        ExportFormatExtension = genDocVD.ExportFormatExtension;
    }

    /// <summary>
    /// Only Name is written back to the view data; the target product and the export format are
    /// read from it but not written back.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
        var workVD = (GeneratedDynamicDocumentViewData)viewData;

        workVD.Name = Name;
    }

    #endregion

    #region Observed ids

    /// <summary>
    /// Yields this document's own id and the target product id, skipping whichever is null, so
    /// changes to either entity are observed.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (TargetDirectoryProductId != null)
        {
            yield return TargetDirectoryProductId;
        }
    }

    #endregion

    #region Associations

  /// <summary>
    ///     The entity id for the product where the document should be generated into.
    /// </summary>
    public EntityId TargetDirectoryProductId
    {
        get => _targetDirectoryProductId;
        set
        {
            // Unlike the other setters, this one assigns and validates even when the value is
            // unchanged; only the change notification is conditional.
            var oldValue = _targetDirectoryProductId;
            _targetDirectoryProductId = value;
            Validate();

            var oldHasValue = oldValue != null;
            var newHasValue = _targetDirectoryProductId != null;
            // The notification fires when the value goes from null to set, or when an existing
            // value differs from the new one under EqualsIgnoreVersion, so a new version of the
            // same entity raises no event. Going from null to null never notifies.
            if ((!oldHasValue && newHasValue) || (oldHasValue && !oldValue.EqualsIgnoreVersion(_targetDirectoryProductId)))
            {
                FirePropertyChanged(nameof(TargetDirectoryProductId));
            }
        }
    }

    private void ValidateTargetDirectoryProductId()
    {
        var validationError = (string)null;

        SetValidationError(nameof(TargetDirectoryProductId), validationError);
    }

    /// <summary>
    ///     The way the document should be generated. It can be an docx formatted file or as a pdf.
    /// </summary>
    public FileExtensionKind ExportFormatExtension
    {
        get => _exportFormatExtension;
        set
        {
            if (_exportFormatExtension != value)
            {
                var oldDocValue = _exportFormatExtension;
                _exportFormatExtension = value;
                Validate();
                FirePropertyChanged(nameof(ExportFormatExtension));
            }
        }
    }

    private void ValidateExportFormatExtension()
    {
        var validationError = (string)null;

        SetValidationError(nameof(ExportFormatExtension), validationError);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns silently when no document loader has been assigned. DOCX opens the document
    /// read-write and PDF opens it as a PDF; both pass the conversation and the target product id
    /// to the loader for the silent upload. Any other extension kind throws ArgumentException.
    /// </summary>
    public void OpenDocumentAndUpload(ConversationData conversation)
    {
        if (WordViewService.DocumentLoader == null)
        {
            return;
        }

        switch (ExportFormatExtension)
        {
            case FileExtensionKind.DOCX:
                WordViewService.DocumentLoader.OpenDocumentAndSilentUpload(this, StartupKind.ReadWrite, conversation, TargetDirectoryProductId);
                break;
            case FileExtensionKind.PDF:
                WordViewService.DocumentLoader.OpenDocumentAsPdfAndSilentUpload(this, conversation, TargetDirectoryProductId);
                break;
            default:
                throw new System.ArgumentException("fileExtensionKind is not supported");
        }
    }

    #endregion
  
}
