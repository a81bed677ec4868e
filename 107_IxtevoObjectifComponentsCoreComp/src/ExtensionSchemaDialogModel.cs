/*
 * View model for a dialog that edits an extension schema. CopyFromViewData fills its scalar
 * properties and two child view models, Element and EntityView, from an ExtensionSchemaDialogData,
 * and CopyToViewData writes most of them back. The one entity view is either taken from the data
 * or built by SetEntityView from EntityOrWrapperType and ContextStereoTypeId. SubElements, a
 * read-only wrapper over _subElements, holds that view or nothing, so bound views see a single
 * root entry. Most setters re-run Validate, which repeats every per-property check, and only Name
 * and ContextStereoTypeName can produce an error.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(ExtensionSchemaDialogData))]
public class ExtensionSchemaDialogModel : ValidatingViewModel
{
    public ExtensionSchemaDialogModel()
    {
        // The read-only wrapper shares this inner collection, so later Clear, Add and Remove calls
        // on _subElements show through SubElements without replacing the wrapper.
        _subElements = new ObservableCollection<ExtensionSchemaEntityViewModel>();
        SubElements = new ReadOnlyObservableCollection<ExtensionSchemaEntityViewModel>(_subElements);
    }

    private EntityId _contextStereoTypeId;

    public EntityId ContextStereoTypeId
    {
        get { return _contextStereoTypeId; }
        // Unlike the string setters, this one always stores the value and validates, even when the
        // new id equals the old one.
        set
        {
            EntityId oldContextStereoTypeIdValue = _contextStereoTypeId;
            _contextStereoTypeId = value;
            Validate();
            // A change is raised only when the id goes from null to set, or when it differs from
            // the old id ignoring version. For example, replacing id A version 1 with A version 2
            // stores the new id but raises no event, and null to null raises none either.
            if (oldContextStereoTypeIdValue == null && _contextStereoTypeId != null ||
                oldContextStereoTypeIdValue != null && ! oldContextStereoTypeIdValue.EqualsIgnoreVersion(_contextStereoTypeId))
            {
                FirePropertyChanged("ContextStereoTypeId");
            }
        }
    }

    private string _contextStereoTypeName;

    public string ContextStereoTypeName
    {
        get { return _contextStereoTypeName; }
        // This setter does not call Validate, so the ContextStereoTypeName error is refreshed only
        // when another setter or Validate runs afterwards.
        internal set
        {
            if (_contextStereoTypeName != value)
            {
                string oldContextStereoTypeNameValue = _contextStereoTypeName;
                _contextStereoTypeName = value;
                FirePropertyChanged("ContextStereoTypeName");
            }
        }
    }

    private string _description;

    public string Description
    {
        get { return _description; }
        set
        {
            if (_description != value)
            {
                string oldDescriptionValue = _description;

                _description = value;

                Validate();
                FirePropertyChanged("Description");
            }
        }
    }

    private ElementStateViewModel _element;

    public ElementStateViewModel Element
    {
        get { return _element; }
        set
        {
            if (_element != value)
            {
                _element = value;
                // The new child is attached to this dialog as its parent. Clearing to null
                // detaches nothing.
                if (_element != null)
                {
                    _element.SetParentViewModel(this);
                }

                Validate();
                FirePropertyChanged("Element");
            }
        }
    }

    private string _entityOrWrapperType;

    public string EntityOrWrapperType
    {
        get { return _entityOrWrapperType; }
        set
        {
            if (_entityOrWrapperType != value)
            {
                string oldEntityOrWrapperTypeValue = _entityOrWrapperType;

                _entityOrWrapperType = value;

                Validate();
                FirePropertyChanged("EntityOrWrapperType");
            }
        }
    }

    private ExtensionSchemaEntityViewModel _entityView;

    public ExtensionSchemaEntityViewModel EntityView
    {
        get { return _entityView; }
        set
        {
            if (_entityView != value)
            {
                _entityView = value;
                if (_entityView != null)
                {
                    _entityView.SetParentViewModel(this);
                }

                Validate();
                FirePropertyChanged("EntityView");
            }
        }
    }

    private bool _isLoading;

    public bool IsLoading
    {
        get { return _isLoading; }
        // IsLoading and IsReadOnly only notify. Their validation checks always clear, so skipping
        // Validate here changes no error state.
        set
        {
            if (_isLoading == value)
            {
                return;
            }

            _isLoading = value;
            FirePropertyChanged("IsLoading");
        }
    }

    public override bool IsManualRefreshDisabled
    {
        get { return true; }
    }

    private bool _isReadOnly;

    public bool IsReadOnly
    {
        get { return _isReadOnly; }
        set
        {
            if (_isReadOnly == value)
            {
                return;
            }

            _isReadOnly = value;
            FirePropertyChanged("IsReadOnly");
        }
    }

    private string _name;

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

    private string _schema;

    public string Schema
    {
        get { return _schema; }
        set
        {
            if (_schema != value)
            {
                string oldSchemaValue = _schema;

                _schema = value;

                Validate();
                FirePropertyChanged("Schema");
            }
        }
    }

    private string _schemaValidationErrors;

    public string SchemaValidationErrors
    {
        get { return _schemaValidationErrors; }
        set
        {
            if (_schemaValidationErrors != value)
            {
                string oldSchemaValidationErrorsValue = _schemaValidationErrors;

                _schemaValidationErrors = value;

                Validate();
                FirePropertyChanged("SchemaValidationErrors");
            }
        }
    }

    public ReadOnlyObservableCollection<ExtensionSchemaEntityViewModel> SubElements { get; set; }

    private readonly ObservableCollection<ExtensionSchemaEntityViewModel> _subElements;

    /// <summary>
    /// Element and EntityView children are written straight into the backing fields, so no Validate
    /// runs and no change event fires. Any other property name goes to the base. The parent link is
    /// set in every case.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "Element")
        {
            _element = (ElementStateViewModel)childViewModel;
        }
        else if (propertyName == "EntityView")
        {
            _entityView = (ExtensionSchemaEntityViewModel)childViewModel;
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException if the framework passes any other ViewData type.
        var extensionSchemaDialogData = (ExtensionSchemaDialogData)viewData;

        EntityOrWrapperType = extensionSchemaDialogData.EntityOrWrapperType;
        Schema = extensionSchemaDialogData.Schema;
        Name = extensionSchemaDialogData.Name;
        Description = extensionSchemaDialogData.Description;
        // ContextStereoTypeName is assigned before ContextStereoTypeId on purpose. The id setter
        // always calls Validate, so the name's error state is refreshed even though the name
        // setter itself does not validate.
        ContextStereoTypeName = extensionSchemaDialogData.ContextStereoTypeName;
        ContextStereoTypeId = extensionSchemaDialogData.ContextStereoTypeId;
        SchemaValidationErrors = extensionSchemaDialogData.SchemaValidationErrors;

        // A null child in the data clears the property. Otherwise the factory returns an existing
        // or new view model for that data, with this dialog as parent.
        Element = extensionSchemaDialogData.Element != null
            ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, extensionSchemaDialogData.Element)
            : null;
        EntityView = extensionSchemaDialogData.EntityView != null
            ? ViewModelFactory.GetOrCreate<ExtensionSchemaEntityViewModel>(this, extensionSchemaDialogData.EntityView)
            : null;

        // The list is rebuilt from the loaded EntityView first. Only if the data carried no entity
        // view is one built from the wrapper type and context stereotype.
        InitSubElements();
        if (EntityView == null)
        {
            SetEntityView(EntityOrWrapperType,
                ContextStereoTypeId);
        }
        else
        {
            // A loaded entity view takes its display name from the context stereotype name of the
            // dialog data.
            EntityView.Name = ContextStereoTypeName;
        }

        if (EntityView != null)
        {
            // Whether the view was loaded or freshly built, it is marked clean, so the values set
            // during loading do not count as user edits.
            EntityView.IsDirty = false;
        }
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var extensionSchemaDialogData = (ExtensionSchemaDialogData)viewData;

        // ContextStereoTypeName and SchemaValidationErrors only flow in from the data and are not
        // written back here.
        extensionSchemaDialogData.EntityOrWrapperType = EntityOrWrapperType;
        extensionSchemaDialogData.Schema = Schema;
        extensionSchemaDialogData.Name = Name;
        extensionSchemaDialogData.Description = Description;
        extensionSchemaDialogData.ContextStereoTypeId = ContextStereoTypeId;

        extensionSchemaDialogData.Element = Element != null
            ? Element.GetViewData<ElementStateViewData>()
            : null;
        extensionSchemaDialogData.EntityView = EntityView != null
            ? EntityView.GetViewData<ExtensionSchemaEntityViewData>()
            : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (ContextStereoTypeId != null)
        {
            yield return ContextStereoTypeId;
        }
    }

    protected override List<ViewModel> GetChildren()
    {
        // Both fields are appended as they stand, so the list always gains two entries after the
        // base children, whether or not they are set.
        var result = base.GetChildren();
        result.Add(_element);
        result.Add(_entityView);
        return result;
    }

    private void InitSubElements()
    {
        // The list ends with at most one entry: the current entity view, or nothing when it is
        // null.
        _subElements.Clear();
        if (_entityView != null)
        {
            _subElements.Add(_entityView);
        }
    }

    /// <summary>
    /// Throws away the current entity view and builds a new one from the dialog's current wrapper
    /// type and context stereotype.
    /// </summary>
    public void ResetEntityView()
    {
        SetEntityView(EntityOrWrapperType, ContextStereoTypeId);
    }

    private void SetEntityView(string entityOrWrapperType, EntityId stereoTypeId)
    {
        // With no wrapper type or no stereotype id there is nothing to build, so EntityView is
        // cleared through its setter.
        if (string.IsNullOrEmpty(entityOrWrapperType) || stereoTypeId == null)
        {
            EntityView = null;
            return;
        }

        // The display name comes from the workspace menu's stereotype cache, looked up by the raw
        // Id of the stereotype.
        var stereotypeName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(stereoTypeId.Id);
        var entityView = new ExtensionSchemaEntityViewModel();

        // The new view is attached through the public SetEntityView before it is configured, so
        // its property values are set while it already has this dialog as parent.
        entityView.InitNew(null, this);
        SetEntityView(entityView);

        entityView.EntityOrWrapperType = entityOrWrapperType;
        entityView.StereoTypeId = stereoTypeId;
        entityView.Name = stereotypeName;
        entityView.LocalizationKey = stereotypeName;
        entityView.IsChecked = false;
        // The new view starts at the root schema id, and CreateItemInAttributes(true) is called on
        // it before the list is rebuilt.
        entityView.SubSchemaId = JsonSchemaIdService.GetRootSchemaId();
        entityView.CreateItemInAttributes(true);
        // The list is rebuilt so it holds exactly the new view.
        InitSubElements();
    }

    public void SetEntityView(ExtensionSchemaEntityViewModel value)
    {
        // Swaps the view in _subElements as well as in EntityView. If value is already the current
        // view, the setter does nothing, and Remove followed by Add leaves a single entry for it
        // at the end of the list.
        var oldEntityView = EntityView;
        EntityView = value;
        if (oldEntityView != null)
        {
            _subElements.Remove(oldEntityView);
        }

        if (EntityView != null)
        {
            EntityView.SetParentViewModel(this);
            _subElements.Add(EntityView);
        }
    }

    /// <summary>
    /// All checks run on each call, in this fixed order. Each one replaces that property's error,
    /// so an error is dropped once its condition no longer holds.
    /// </summary>
    protected override void Validate()
    {
        ValidateEntityOrWrapperType();
        ValidateSchema();
        ValidateName();
        ValidateElement();
        ValidateEntityView();
        ValidateSubElements();
        ValidateDescription();
        ValidateContextStereoTypeName();
        ValidateContextStereoTypeId();
        ValidateIsReadOnly();
        ValidateSchemaValidationErrors();
        ValidateIsLoading();
    }

    private void ValidateDescription()
    {
        // A null error clears any error recorded for the property. This check never reports one.
        const string validationError = null;

        SetValidationError("Description", validationError);
    }

    private void ValidateContextStereoTypeId()
    {
        const string validationError = null;

        SetValidationError("ContextStereoTypeId", validationError);
    }

    private void ValidateContextStereoTypeName()
    {
        // A null or empty context stereotype name gives a localized error. Any non-empty name
        // clears it.
        var validationError = string.IsNullOrEmpty(_contextStereoTypeName)
            ? LocalizationService.Localize("ExtensionSchemaDialog_Validation_ContextStereoTypeIsNull")
            : null;

        SetValidationError("ContextStereoTypeName", validationError);
    }

    private void ValidateElement()
    {
        const string validationError = null;

        SetValidationError("Element", validationError);
    }

    private void ValidateEntityView()
    {
        const string validationError = null;

        SetValidationError("EntityView", validationError);
    }

    private void ValidateEntityOrWrapperType()
    {
        const string validationError = null;

        SetValidationError("EntityOrWrapperType", validationError);
    }

    private void ValidateIsLoading()
    {
        const string validationError = null;

        SetValidationError("IsLoading", validationError);
    }

    private void ValidateIsReadOnly()
    {
        const string validationError = null;

        SetValidationError("IsReadOnly", validationError);
    }

    private void ValidateName()
    {
        // A null or empty name gives the localized generic error for an empty name.
        var validationError = string.IsNullOrEmpty(_name)
            ? LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty")
            : null;

        SetValidationError("Name", validationError);
    }

    private void ValidateSchema()
    {
        const string validationError = null;

        SetValidationError("Schema", validationError);
    }

    private void ValidateSchemaValidationErrors()
    {
        const string validationError = null;

        SetValidationError("SchemaValidationErrors", validationError);
    }

    private void ValidateSubElements()
    {
        const string validationError = null;

        SetValidationError("SubElements", validationError);
    }
}
