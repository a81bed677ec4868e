/*
 * Tree-node view model for an extension. It combines the same name and stereotype data as the
 * schema view model with a collection of extra child view models. The children live in
 * _additionalChildren, are exposed read-only as AdditionalChildren, and form the only list inside
 * the SubElements composite list. CopyFromViewData loads the scalar values and rebuilds the
 * children from the view data, while CopyToViewData writes back only Name and StereoTypeId.
 * GetChildren and AddChild extend the base so that framework traversal and child creation include
 * this collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(ExtensionViewData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
public class ExtensionViewModel : ValidatingViewModel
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

    /// <summary>
    /// This class owns the mutable list. Outside code sees it only through the AdditionalChildren
    /// wrapper and SubElements.
    /// </summary>
    private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

    public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

    public ExtensionViewModel()
    {
        // The wrapper must exist before InitSubElements runs, because that method adds
        // AdditionalChildren to the composite list. With the order reversed, the composite list
        // would be given null.
        AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

        InitSubElements();
        // Passes the child collection to the base class's ObserveChildren.
        ObserveChildren(_additionalChildren);
    }

    private ObservableCompositeList _subElements;

    /// <summary>
    /// Builds a fresh composite list whose only member is AdditionalChildren, so SubElements shows
    /// exactly the additional children.
    /// </summary>
    private void InitSubElements()
    {
        var subElements = new ObservableCompositeList();
        subElements.AddList(AdditionalChildren);
        _subElements = subElements;
    }

    public ObservableCompositeList SubElements
    {
        get { return _subElements; }
    }

    /// <summary>
    /// Starts at Unknown. The setter only notifies: it does not validate and is not part of the
    /// view data copy.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

    public TreeViewSortCriteria SubElementsSortCriteria
    {
        get { return _subElementsSortCriteria; }
        set
        {
            if (_subElementsSortCriteria != value)
            {
                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
        }
    }

    /// <summary>
    /// Every check here clears its property's error, so Validate never leaves an error on this view
    /// model.
    /// </summary>
    protected override void Validate()
    {
        ValidateName();
        ValidateStereoTypeHierarchy();
        ValidateAdditionalChildren();
        ValidateStereoTypeName();
        ValidateStereoTypeId();
        ValidateSubElementsSortCriteria();
        ValidateIsExpanded();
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

    private void ValidateAdditionalChildren()
    {
        const string validationError = null;

        SetValidationError("AdditionalChildren", validationError);
    }

    /// <summary>
    /// The additional children are appended after the base children, so framework walks over
    /// GetChildren reach them too.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        var result = base.GetChildren();
        result.AddRange(_additionalChildren.Cast<ViewModel>());
        return result;
    }

    /// <summary>
    /// Children for AdditionalChildren are appended to the owned list. Any other property name goes
    /// to the base. In both cases this view model becomes the parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "AdditionalChildren")
        {
            _additionalChildren.Add(childViewModel);
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var extensionViewData = (ExtensionViewData)viewData;

        Name = extensionViewData.Name;
        StereoTypeHierarchy = extensionViewData.StereoTypeHierarchy;
        StereoTypeName = extensionViewData.StereoTypeName;
        StereoTypeId = extensionViewData.StereoTypeId;

        // The child collection is rebuilt from the view data's AdditionalChildren, with this view
        // model passed as parent, after the scalar values are set.
        _additionalChildren.CopyFromViewDataCollection(this, extensionViewData.AdditionalChildren);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other ViewData type. The hierarchy,
        // stereotype name and child collection are not copied back.
        var extensionViewData = (ExtensionViewData)viewData;

        extensionViewData.Name = Name;
        extensionViewData.StereoTypeId = StereoTypeId;
    }

    private string _stereoTypeName;

    public string StereoTypeName
    {
        get { return _stereoTypeName; }
        // Internal setter with no Validate call. It is set only while loading from view data.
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

    /// <summary>
    /// Yields the own EntityId and then StereoTypeId, each only when set.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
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
            // The id is always stored and validated. The change event fires on null to set, or
            // when the new id differs ignoring version. For example, A version 1 to A version 2
            // updates the value silently.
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

    private void ValidateSubElementsSortCriteria()
    {
        const string validationError = null;

        SetValidationError("SubElementsSortCriteria", validationError);
    }

    private bool _isExpanded;

    public bool IsExpanded
    {
        get { return _isExpanded; }
        set
        {
            // Pure UI state: it raises a change event but is not validated or copied to or from
            // view data.
            if (_isExpanded != value)
            {
                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }
    }

    private void ValidateIsExpanded()
    {
        const string validationError = null;

        SetValidationError("IsExpanded", validationError);
    }
}
