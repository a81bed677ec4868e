/*
 * View model for an extension schema entry. CopyFromViewData loads the name, stereotype hierarchy,
 * stereotype name and stereotype id, and CopyToViewData writes back only Name and StereoTypeId, so
 * the hierarchy and stereotype name flow in one way. Validate runs four checks, and each one
 * clears its property's error without setting one. GetObservedEntityIds yields the own EntityId
 * and the StereoTypeId when they are set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(ExtensionSchemaViewData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
public class ExtensionSchemaViewModel : ValidatingViewModel
{
    private string _name;

    private string _stereoTypeHierarchy;

    public string Name
    {
        get { return _name; }
        set
        {
            if (_name != value)
            {
                string oldNameValue = _name;

                _name = value;

                Validate();
                FirePropertyChanged("Name");
            }
        }
    }

    public string StereoTypeHierarchy
    {
        get { return _stereoTypeHierarchy; }
        set
        {
            if (_stereoTypeHierarchy != value)
            {
                string oldStereoTypeHierarchyValue = _stereoTypeHierarchy;

                _stereoTypeHierarchy = value;

                Validate();
                FirePropertyChanged("StereoTypeHierarchy");
            }
        }
    }

    public ExtensionSchemaViewModel()
    {
    }

    protected override void Validate()
    {
        ValidateName();
        ValidateStereoTypeHierarchy();
        ValidateStereoTypeName();
        ValidateStereoTypeId();
    }

    private void ValidateName()
    {
        const string validationError = null;

        SetValidationError("Name", validationError);
    }

    private void ValidateStereoTypeHierarchy()
    {
        const string validationError = null;

        SetValidationError("StereoTypeHierarchy", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var extensionSchemaViewData = (ExtensionSchemaViewData)viewData;

        Name = extensionSchemaViewData.Name;
        // StereoTypeName is set before StereoTypeId. The id setter always calls Validate, while
        // the name's internal setter does not.
        StereoTypeHierarchy = extensionSchemaViewData.StereoTypeHierarchy;
        StereoTypeName = extensionSchemaViewData.StereoTypeName;
        StereoTypeId = extensionSchemaViewData.StereoTypeId;
    }

    private string _stereoTypeName;

    public string StereoTypeName
    {
        get { return _stereoTypeName; }
        // Internal, and not validated. The value only arrives from view data.
        internal set
        {
            if (_stereoTypeName != value)
            {
                string oldStereoTypeNameValue = _stereoTypeName;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }
    }

    private void ValidateStereoTypeName()
    {
        const string validationError = null;

        SetValidationError("StereoTypeName", validationError);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other ViewData type. StereoTypeHierarchy
        // and StereoTypeName are not written back.
        var extensionSchemaViewData = (ExtensionSchemaViewData)viewData;

        extensionSchemaViewData.Name = Name;
        extensionSchemaViewData.StereoTypeId = StereoTypeId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        // Each id is yielded only when set, so the sequence has zero, one or two items.
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (StereoTypeId != null)
        {
            yield return StereoTypeId;
        }
    }

    private EntityId _stereoTypeId;

    public EntityId StereoTypeId
    {
        get { return _stereoTypeId; }
        set
        {
            // The id is always stored and validated. The change event fires when the id goes from
            // null to set, or when it differs from the old id ignoring version. For example, going
            // from id A version 1 to A version 2 fires nothing.
            EntityId oldStereoTypeIdValue = _stereoTypeId;
            _stereoTypeId = value;
            Validate();
            if (oldStereoTypeIdValue == null && _stereoTypeId != null ||
                oldStereoTypeIdValue != null && ! oldStereoTypeIdValue.EqualsIgnoreVersion(_stereoTypeId))
            {
                FirePropertyChanged("StereoTypeId");
            }
        }
    }

    private void ValidateStereoTypeId()
    {
        const string validationError = null;

        SetValidationError("StereoTypeId", validationError);
    }
}
