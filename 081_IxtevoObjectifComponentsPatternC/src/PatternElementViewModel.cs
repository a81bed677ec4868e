/*
 * Holds the editable state of one pattern element in a pattern settings dialog. CopyFromViewData
 * fills it from a PatternElementViewData, and CopyToViewData writes only a subset of its values
 * back. Nearly every setter stores the value, re-runs the full Validate pass and then raises a
 * change notification, so error state follows each assignment; only Name, NewName and NewTargetId
 * can record real errors. Extension and refinement history entries are kept as child view models,
 * and ActiveHistoryEntries shows one of the two lists depending on the apply mode. The
 * TrySetNewTargetId methods use those same lists to pick a target without a selection dialog,
 * either by setting NewTargetId or by recording a default in a dictionary the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
  /// <summary>
  /// The attribute pairs the class with PatternElementViewData, which is the type CopyFromViewData
  /// and CopyToViewData cast their argument to; any other view data type fails there with an
  /// invalid cast.
  /// </summary>
  [ViewModel(typeof (PatternElementViewData))]
  public class PatternElementViewModel : ValidatingViewModel
  {
    /// <summary>
    /// InitActiveHistoryEntries removes both history lists from this composite and adds back the
    /// one for the chosen mode; nothing else in the class changes its members.
    /// </summary>
    private ObservableCompositeList _activeHistoryEntries;
    private string _availableParents;
    private string _contextElementName;
    private ConfigurationStatus _defaultTargetEntityConfigurationStatus;
    private EntityId _defaultTargetEntityId;
    private string _defaultTargetEntityName;
    private string _defaultTargetEntityStereoTypeHierarchicalId;
    private string _defaultTargetEntityStereoTypeHierarchy;
    private string _description;
    /// <summary>
    /// Remembers the NewTargetId chosen while the extension mode was active, so that
    /// InitActiveHistoryEntries can restore it when switching back instead of falling back to the
    /// newest history entry.
    /// </summary>
    private EntityId _extensionSelectedEntityId;
    private bool _hasDescription;
    private bool _hasLabel;
    private string _hierarchicalStereoTypeId;
    private bool _isPatternContextElement;
    private bool _isPlaceholderElement;
    private bool _isVisibleInHierarchy;
    private string _label;
    private string _name;
    private EntityId _newTargetId;
    private string _newName;
    private EntityId _patternElementConfigurationId;
    private long _position;
    /// <summary>
    /// Refinement counterpart of _extensionSelectedEntityId; InitActiveHistoryEntries is the only
    /// code that writes either field.
    /// </summary>
    private EntityId _refinementSelectedEntityId;
    private string _restrictionEntityType;
    private ConfigurationStatus _restrictionStereoTypeConfigurationStatus;
    private string _restrictionStereoTypeHierarchicalId;
    private string _restrictionStereoTypeHierarchy;
    private EntityId _restrictionStereoTypeId;
    private string _restrictionStereoTypeName;
    private string _stereoTypeHierarchy;
    private EntityId _stereoTypeId;
    private string _stereoTypeName;
    private ObservableCompositeList _subElements;
    private TreeViewSortCriteria _subElementsSortCriteria;
    private AccessKind _targetRequiredAccessKind;
    private string _typeName;
    /// <summary>
    /// The three child collections are private and mutable, while the public properties expose
    /// read-only wrappers around them, so code outside the class changes them through AddChild, the
    /// CreateItemIn and RemoveItemFrom methods, or CopyFromViewData.
    /// </summary>
    private readonly ViewModelCollection<ArtifactPatternTypeModel> _artifactAvailableTypes = new ViewModelCollection<ArtifactPatternTypeModel>();
    private readonly ViewModelCollection<PatternRecentHistoryViewModel> _extensionHistoryEntries = new ViewModelCollection<PatternRecentHistoryViewModel>();
    private readonly ViewModelCollection<PatternRecentHistoryViewModel> _refinementHistoryEntries = new ViewModelCollection<PatternRecentHistoryViewModel>();

    /// <summary>
    /// The wrappers are built once over the private collections, so bindings to
    /// ExtensionHistoryEntries, RefinementHistoryEntries and ArtifactAvailableTypes see later
    /// additions and removals without those properties ever being reassigned.
    /// </summary>
    public PatternElementViewModel()
    {
      ExtensionHistoryEntries = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel>(_extensionHistoryEntries);
      RefinementHistoryEntries = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel>(_refinementHistoryEntries);
      ArtifactAvailableTypes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ArtifactPatternTypeModel>(_artifactAvailableTypes);
      // SubElements and ActiveHistoryEntries start as empty composite lists and have no setters,
      // so neither is null after construction.
      InitSubElements();
      _activeHistoryEntries = new ObservableCompositeList();
    }

    public ObservableCompositeList ActiveHistoryEntries
    {
      get
      {
        return (this._activeHistoryEntries);
      }
    }

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<ArtifactPatternTypeModel> ArtifactAvailableTypes { get; private set; }

    /// <summary>
    /// A '|'-separated list of parent types, which GetAvailableParentTypes splits for elements that
    /// are not artifacts. Like most setters here, it skips equal values, stores the new one, runs
    /// Validate and only then notifies, so a handler reading errors during the notification already
    /// sees the updated state.
    /// </summary>
    public string AvailableParents
    {
      get
      {
        return (this._availableParents);
      }
      set
      {
        if (this._availableParents != value)
        {
          string oldAvailableParents = this._availableParents;

          this._availableParents = value;

          Validate();
          FirePropertyChanged("AvailableParents");
        }
      }
    }

    /// <summary>
    /// Reads the inherited validity without the PropagateDialogValidation call that the IsValid
    /// override makes first.
    /// </summary>
    public bool BaseIsValid
    {
      get
      {
        return base.IsValid;
      }
    }

    public string ContextElementName
    {
      get
      {
        return (this._contextElementName);
      }
      set
      {
        if (this._contextElementName != value)
        {
          string oldContextElementName = this._contextElementName;

          this._contextElementName = value;

          Validate();
          FirePropertyChanged("ContextElementName");
        }
      }
    }

    /// <summary>
    /// Boundary resolution reads this status: when it equals ConfigurationValid, the newest history
    /// id goes into the caller's dictionary instead of into NewTargetId.
    /// </summary>
    public ConfigurationStatus DefaultTargetEntityConfigurationStatus
    {
      get
      {
        return (this._defaultTargetEntityConfigurationStatus);
      }
      set
      {
        if (this._defaultTargetEntityConfigurationStatus != value)
        {
          ConfigurationStatus oldDefaultTargetEntityConfigurationStatus = this._defaultTargetEntityConfigurationStatus;

          this._defaultTargetEntityConfigurationStatus = value;

          Validate();
          FirePropertyChanged("DefaultTargetEntityConfigurationStatus");
        }
      }
    }

    /// <summary>
    /// Unlike the string and value-type setters, the EntityId setters always store the value and
    /// run Validate. They notify only when the identity changes: from null to non-null, or from an
    /// old id that EqualsIgnoreVersion does not match. Replacing an id with the same entity at a
    /// newer version updates the field silently, and assigning null over null raises nothing.
    /// </summary>
    public EntityId DefaultTargetEntityId
    {
      get
      {
        return (this._defaultTargetEntityId);
      }
      set
      {
        EntityId oldDefaultTargetEntityId = this._defaultTargetEntityId;

        this._defaultTargetEntityId = value;

        Validate();
        if (((oldDefaultTargetEntityId == null) && (this._defaultTargetEntityId != null) || (oldDefaultTargetEntityId != null) && (!oldDefaultTargetEntityId.EqualsIgnoreVersion(this._defaultTargetEntityId))))
        {
          FirePropertyChanged("DefaultTargetEntityId");
        }
      }
    }

    public string DefaultTargetEntityName
    {
      get
      {
        return (this._defaultTargetEntityName);
      }
      set
      {
        if (this._defaultTargetEntityName != value)
        {
          string oldDefaultTargetEntityName = this._defaultTargetEntityName;

          this._defaultTargetEntityName = value;

          Validate();
          FirePropertyChanged("DefaultTargetEntityName");
        }
      }
    }

    public string DefaultTargetEntityStereoTypeHierarchicalId
    {
      get
      {
        return (this._defaultTargetEntityStereoTypeHierarchicalId);
      }
      set
      {
        if (this._defaultTargetEntityStereoTypeHierarchicalId != value)
        {
          string oldDefaultTargetEntityStereoTypeHierarchicalId = this._defaultTargetEntityStereoTypeHierarchicalId;

          this._defaultTargetEntityStereoTypeHierarchicalId = value;

          Validate();
          FirePropertyChanged("DefaultTargetEntityStereoTypeHierarchicalId");
        }
      }
    }

    public string DefaultTargetEntityStereoTypeHierarchy
    {
      get
      {
        return (this._defaultTargetEntityStereoTypeHierarchy);
      }
      set
      {
        if (this._defaultTargetEntityStereoTypeHierarchy != value)
        {
          string oldDefaultTargetEntityStereoTypeHierarchy = this._defaultTargetEntityStereoTypeHierarchy;

          this._defaultTargetEntityStereoTypeHierarchy = value;

          Validate();
          FirePropertyChanged("DefaultTargetEntityStereoTypeHierarchy");
        }
      }
    }

    public string Description
    {
      get
      {
        return (this._description);
      }
      set
      {
        if (this._description != value)
        {
          string oldDescription = this._description;

          this._description = value;

          Validate();
          FirePropertyChanged("Description");
        }
      }
    }

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel> ExtensionHistoryEntries { get; private set; }

    public bool HasDescription
    {
      get
      {
        return (this._hasDescription);
      }
      set
      {
        if (this._hasDescription != value)
        {
          bool oldHasDescription = this._hasDescription;

          this._hasDescription = value;

          Validate();
          FirePropertyChanged("HasDescription");
        }
      }
    }

    public bool HasLabel
    {
      get
      {
        return (this._hasLabel);
      }
      set
      {
        if (this._hasLabel != value)
        {
          bool oldHasLabel = this._hasLabel;

          this._hasLabel = value;

          Validate();
          FirePropertyChanged("HasLabel");
        }
      }
    }

    public string HierarchicalStereoTypeId
    {
      get
      {
        return (this._hierarchicalStereoTypeId);
      }
      set
      {
        if (this._hierarchicalStereoTypeId != value)
        {
          string oldHierarchicalStereoTypeId = this._hierarchicalStereoTypeId;

          this._hierarchicalStereoTypeId = value;

          Validate();
          FirePropertyChanged("HierarchicalStereoTypeId");
        }
      }
    }

    /// <summary>
    /// Returns the same value as IsNotPlaceholderAndPatternElementStereoTypeIsProjectGroup under a
    /// second name, and raises no notification of its own.
    /// </summary>
    public bool IsNotPlaceholderAndPatternElementIsNotSelectable
    {
      get
      {
        return (IsNotPlaceholderAndPatternElementStereoTypeIsProjectGroup);
      }
    }

    /// <summary>
    /// True for a non-placeholder element whose own EntityId has the ProjectGroup entity type. It
    /// is computed on every read; no notification is raised for it when IsPlaceholderElement or
    /// EntityId changes.
    /// </summary>
    public bool IsNotPlaceholderAndPatternElementStereoTypeIsProjectGroup
    {
      get
      {
        return (!IsPlaceholderElement && (EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup"));
      }
    }

    /// <summary>
    /// This flag gates validation. ShouldValidatePatternContextElementProperty,
    /// ValidatePatternContextElement and CheckContextElement all branch on it, and the extension
    /// path of TrySetNewTargetIdOnApplyPatternWithoutDialog returns early for it.
    /// </summary>
    public bool IsPatternContextElement
    {
      get
      {
        return (this._isPatternContextElement);
      }
      set
      {
        if (this._isPatternContextElement != value)
        {
          bool oldIsPatternContextElement = this._isPatternContextElement;

          this._isPatternContextElement = value;

          Validate();
          FirePropertyChanged("IsPatternContextElement");
        }
      }
    }

    public bool IsPatternElement
    {
      get
      {
        return (true);
      }
    }

    /// <summary>
    /// Decides which resolution path TrySetNewTargetIdOnApplyPatternWithoutDialog takes: matching
    /// history entries by name for placeholders, or the configured and default rules for boundary
    /// elements.
    /// </summary>
    public bool IsPlaceholderElement
    {
      get
      {
        return (this._isPlaceholderElement);
      }
      set
      {
        if (this._isPlaceholderElement != value)
        {
          bool oldIsPlaceholderElement = this._isPlaceholderElement;

          this._isPlaceholderElement = value;

          Validate();
          FirePropertyChanged("IsPlaceholderElement");
        }
      }
    }

    /// <summary>
    /// Only an element that is neither a placeholder nor a ProjectGroup element can be a boundary.
    /// A placeholder ViewGroup returns false at the first check, while a non-placeholder Artifact
    /// reaches the final true.
    /// </summary>
    public bool IsTargetSelectableBoundary
    {
      get
      {
        if (IsPlaceholderElement)
        {
          return false;
        }
        if (IsNotPlaceholderAndPatternElementStereoTypeIsProjectGroup)
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Reading this property first runs PropagateDialogValidation and then returns the base result,
    /// so every read has that side effect; BaseIsValid skips the call.
    /// </summary>
    public override bool IsValid
    {
      get
      {
        PropagateDialogValidation();
        return (base.IsValid);
      }
    }

    public bool IsVisibleInHierarchy
    {
      get
      {
        return (this._isVisibleInHierarchy);
      }
      set
      {
        if (this._isVisibleInHierarchy != value)
        {
          bool oldIsVisibleInHierarchy = this._isVisibleInHierarchy;

          this._isVisibleInHierarchy = value;

          Validate();
          FirePropertyChanged("IsVisibleInHierarchy");
        }
      }
    }

    public string Label
    {
      get
      {
        return (this._label);
      }
      set
      {
        if (this._label != value)
        {
          string oldLabel = this._label;

          this._label = value;

          Validate();
          FirePropertyChanged("Label");
        }
      }
    }

    /// <summary>
    /// Besides being validated as non-empty, Name is the key that placeholder resolution compares,
    /// case-insensitively, against each history entry's element name.
    /// </summary>
    public string Name
    {
      get
      {
        return (this._name);
      }
      set
      {
        if (this._name != value)
        {
          string oldName = this._name;

          this._name = value;

          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    public string NewName
    {
      get
      {
        return (this._newName);
      }
      set
      {
        if (this._newName != value)
        {
          string oldNewName = this._newName;

          this._newName = value;

          Validate();
          FirePropertyChanged("NewName");
        }
      }
    }

    /// <summary>
    /// The NewTargetId setter's Validate call records an error for null whenever
    /// ShouldValidatePatternContextElementProperty allows the check. Notification follows the same
    /// version-insensitive rule as DefaultTargetEntityId, so assigning a newer version of the same
    /// entity stays silent.
    /// </summary>
    public EntityId NewTargetId
    {
      get
      {
        return (this._newTargetId);
      }
      set
      {
        EntityId oldNewTargetId = this._newTargetId;

        this._newTargetId = value;

        Validate();
        if (((oldNewTargetId == null) && (this._newTargetId != null) || (oldNewTargetId != null) && (!oldNewTargetId.EqualsIgnoreVersion(this._newTargetId))))
        {
          FirePropertyChanged("NewTargetId");
        }
      }
    }

    public EntityId PatternElementConfigurationId
    {
      get
      {
        return (this._patternElementConfigurationId);
      }
      set
      {
        EntityId oldPatternElementConfigurationId = this._patternElementConfigurationId;

        this._patternElementConfigurationId = value;

        Validate();
        if (((oldPatternElementConfigurationId == null) && (this._patternElementConfigurationId != null) || (oldPatternElementConfigurationId != null) && (!oldPatternElementConfigurationId.EqualsIgnoreVersion(this._patternElementConfigurationId))))
        {
          FirePropertyChanged("PatternElementConfigurationId");
        }
      }
    }

    public long Position
    {
      get
      {
        return (this._position);
      }
      set
      {
        if (this._position != value)
        {
          long oldPosition = this._position;

          this._position = value;

          Validate();
          FirePropertyChanged("Position");
        }
      }
    }

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel> RefinementHistoryEntries { get; private set; }

    public string RestrictionEntityType
    {
      get
      {
        return (this._restrictionEntityType);
      }
      set
      {
        if (this._restrictionEntityType != value)
        {
          string oldRestrictionEntityType = this._restrictionEntityType;

          this._restrictionEntityType = value;

          Validate();
          FirePropertyChanged("RestrictionEntityType");
        }
      }
    }

    /// <summary>
    /// When this equals ConfigurationInvalid, boundary resolution gives up immediately, before
    /// either the default-target status or the entity type is looked at.
    /// </summary>
    public ConfigurationStatus RestrictionStereoTypeConfigurationStatus
    {
      get
      {
        return (this._restrictionStereoTypeConfigurationStatus);
      }
      set
      {
        if (this._restrictionStereoTypeConfigurationStatus != value)
        {
          ConfigurationStatus oldRestrictionStereoTypeConfigurationStatus = this._restrictionStereoTypeConfigurationStatus;

          this._restrictionStereoTypeConfigurationStatus = value;

          Validate();
          FirePropertyChanged("RestrictionStereoTypeConfigurationStatus");
        }
      }
    }

    public string RestrictionStereoTypeHierarchicalId
    {
      get
      {
        return (this._restrictionStereoTypeHierarchicalId);
      }
      set
      {
        if (this._restrictionStereoTypeHierarchicalId != value)
        {
          string oldRestrictionStereoTypeHierarchicalId = this._restrictionStereoTypeHierarchicalId;

          this._restrictionStereoTypeHierarchicalId = value;

          Validate();
          FirePropertyChanged("RestrictionStereoTypeHierarchicalId");
        }
      }
    }

    public string RestrictionStereoTypeHierarchy
    {
      get
      {
        return (this._restrictionStereoTypeHierarchy);
      }
      set
      {
        if (this._restrictionStereoTypeHierarchy != value)
        {
          string oldRestrictionStereoTypeHierarchy = this._restrictionStereoTypeHierarchy;

          this._restrictionStereoTypeHierarchy = value;

          Validate();
          FirePropertyChanged("RestrictionStereoTypeHierarchy");
        }
      }
    }

    public EntityId RestrictionStereoTypeId
    {
      get
      {
        return (this._restrictionStereoTypeId);
      }
      set
      {
        EntityId oldRestrictionStereoTypeId = this._restrictionStereoTypeId;

        this._restrictionStereoTypeId = value;

        Validate();
        if (((oldRestrictionStereoTypeId == null) && (this._restrictionStereoTypeId != null) || (oldRestrictionStereoTypeId != null) && (!oldRestrictionStereoTypeId.EqualsIgnoreVersion(this._restrictionStereoTypeId))))
        {
          FirePropertyChanged("RestrictionStereoTypeId");
        }
      }
    }

    public string RestrictionStereoTypeName
    {
      get
      {
        return (this._restrictionStereoTypeName);
      }
      set
      {
        if (this._restrictionStereoTypeName != value)
        {
          string oldRestrictionStereoTypeName = this._restrictionStereoTypeName;

          this._restrictionStereoTypeName = value;

          Validate();
          FirePropertyChanged("RestrictionStereoTypeName");
        }
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return (this._stereoTypeId);
      }
      set
      {
        EntityId oldStereoTypeId = this._stereoTypeId;

        this._stereoTypeId = value;

        Validate();
        if (((oldStereoTypeId == null) && (this._stereoTypeId != null) || (oldStereoTypeId != null) && (!oldStereoTypeId.EqualsIgnoreVersion(this._stereoTypeId))))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    /// <summary>
    /// Like SubElementsSortCriteria, this setter notifies without re-running Validate.
    /// CopyFromViewData sets it, but CopyToViewData does not copy it back.
    /// </summary>
    public string StereoTypeName
    {
      get
      {
        return (this._stereoTypeName);
      }
      internal set
      {
        if (this._stereoTypeName != value)
        {
          this._stereoTypeName = value;

          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return (this._stereoTypeHierarchy);
      }
      set
      {
        if (this._stereoTypeHierarchy != value)
        {
          string oldStereoTypeHierarchy = this._stereoTypeHierarchy;

          this._stereoTypeHierarchy = value;

          Validate();
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }

    public ObservableCompositeList SubElements
    {
      get
      {
        return (this._subElements);
      }
    }

    /// <summary>
    /// CopyFromViewData does not fill this value and CopyToViewData does not write it; a change
    /// only raises a notification, without validation.
    /// </summary>
    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get
      {
        return (this._subElementsSortCriteria);
      }
      set
      {
        if (this._subElementsSortCriteria != value)
        {
          this._subElementsSortCriteria = value;

          FirePropertyChanged("SubElementsSortCriteria");
        }
      }
    }

    public AccessKind TargetRequiredAccessKind
    {
      get
      {
        return (this._targetRequiredAccessKind);
      }
      set
      {
        if (this._targetRequiredAccessKind != value)
        {
          AccessKind oldTargetRequiredAccessKind = this._targetRequiredAccessKind;

          this._targetRequiredAccessKind = value;

          Validate();
          FirePropertyChanged("TargetRequiredAccessKind");
        }
      }
    }

    public string TypeName
    {
      get
      {
        return (this._typeName);
      }
      set
      {
        if (this._typeName != value)
        {
          string oldTypeName = this._typeName;

          this._typeName = value;

          Validate();
          FirePropertyChanged("TypeName");
        }
      }
    }

    /// <summary>
    /// Routes a child view model to the private collection matching the bound property name, and
    /// sends any other name to the base class. The cast throws if a child of the wrong type arrives
    /// under one of the three names. Every path ends by making this instance the child's parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "ExtensionHistoryEntries")
      {
        _extensionHistoryEntries.Add((PatternRecentHistoryViewModel) childViewModel);
      }
      else if (propertyName == "RefinementHistoryEntries")
      {
        _refinementHistoryEntries.Add((PatternRecentHistoryViewModel) childViewModel);
      }
      else if (propertyName == "ArtifactAvailableTypes")
      {
        _artifactAvailableTypes.Add((ArtifactPatternTypeModel) childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Assigns through the public setters, so every changed value re-runs Validate and notifies,
    /// and the EntityId properties follow their version-insensitive rule. The Name check depends on
    /// IsPatternContextElement, which is assigned later; if that flag changes, its setter's
    /// Validate recomputes the Name, NewName and NewTargetId errors.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      PatternElementViewData patternElementViewData = (PatternElementViewData) viewData;

      Name = patternElementViewData.Name;
      StereoTypeName = patternElementViewData.StereoTypeName;
      StereoTypeId = patternElementViewData.StereoTypeId;
      NewName = patternElementViewData.NewName;
      NewTargetId = patternElementViewData.NewTargetId;
      StereoTypeHierarchy = patternElementViewData.StereoTypeHierarchy;
      IsPatternContextElement = patternElementViewData.IsPatternContextElement;
      AvailableParents = patternElementViewData.AvailableParents;
      IsPlaceholderElement = patternElementViewData.IsPlaceholderElement;
      TypeName = patternElementViewData.TypeName;
      ContextElementName = patternElementViewData.ContextElementName;
      HierarchicalStereoTypeId = patternElementViewData.HierarchicalStereoTypeId;
      TargetRequiredAccessKind = patternElementViewData.TargetRequiredAccessKind;
      PatternElementConfigurationId = patternElementViewData.PatternElementConfigurationId;
      Label = patternElementViewData.Label;
      Position = patternElementViewData.Position;
      Description = patternElementViewData.Description;
      HasDescription = patternElementViewData.HasDescription;
      HasLabel = patternElementViewData.HasLabel;
      RestrictionStereoTypeHierarchicalId = patternElementViewData.RestrictionStereoTypeHierarchicalId;
      RestrictionStereoTypeHierarchy = patternElementViewData.RestrictionStereoTypeHierarchy;
      RestrictionStereoTypeName = patternElementViewData.RestrictionStereoTypeName;
      RestrictionEntityType = patternElementViewData.RestrictionEntityType;
      RestrictionStereoTypeId = patternElementViewData.RestrictionStereoTypeId;
      DefaultTargetEntityId = patternElementViewData.DefaultTargetEntityId;
      DefaultTargetEntityName = patternElementViewData.DefaultTargetEntityName;
      DefaultTargetEntityStereoTypeHierarchy = patternElementViewData.DefaultTargetEntityStereoTypeHierarchy;
      RestrictionStereoTypeConfigurationStatus = patternElementViewData.RestrictionStereoTypeConfigurationStatus;
      DefaultTargetEntityConfigurationStatus = patternElementViewData.DefaultTargetEntityConfigurationStatus;
      DefaultTargetEntityStereoTypeHierarchicalId = patternElementViewData.DefaultTargetEntityStereoTypeHierarchicalId;
      // The history and artifact-type collections are filled after the scalar properties.
      // InitPatternElementViewData then sorts both history lists newest first, an order that the
      // tie-breaking in GetDefaultHistoryEntryEntityId relies on.
      _extensionHistoryEntries.CopyFromViewDataCollection<PatternRecentHistoryViewData>(this, patternElementViewData.ExtensionHistoryEntries);
      _refinementHistoryEntries.CopyFromViewDataCollection<PatternRecentHistoryViewData>(this, patternElementViewData.RefinementHistoryEntries);
      _artifactAvailableTypes.CopyFromViewDataCollection<ArtifactPatternTypeData>(this, patternElementViewData.ArtifactAvailableTypes);
      InitPatternElementViewData();
    }

    /// <summary>
    /// Writes back only Name, StereoTypeId, NewName, NewTargetId, the context and placeholder
    /// flags, and the three child collections. The restriction, default-target, label, description
    /// and position values flow one way, from view data into this view model.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      PatternElementViewData patternElementViewData = (PatternElementViewData) viewData;
      patternElementViewData.Name = Name;
      patternElementViewData.StereoTypeId = StereoTypeId;
      patternElementViewData.ExtensionHistoryEntries = _extensionHistoryEntries.GetViewDataCollection<PatternRecentHistoryViewData>();
      patternElementViewData.RefinementHistoryEntries = _refinementHistoryEntries.GetViewDataCollection<PatternRecentHistoryViewData>();
      patternElementViewData.ArtifactAvailableTypes = _artifactAvailableTypes.GetViewDataCollection<ArtifactPatternTypeData>();
      patternElementViewData.NewName = NewName;
      patternElementViewData.NewTargetId = NewTargetId;
      patternElementViewData.IsPatternContextElement = IsPatternContextElement;
      patternElementViewData.IsPlaceholderElement = IsPlaceholderElement;
    }

    /// <summary>
    /// With localInitialization the item is built here and given this element's EntityId and this
    /// instance as parent through InitNew; otherwise ViewModelService.InitViewModel creates it.
    /// Either way the item is appended to the private collection and returned for the caller to
    /// fill in.
    /// </summary>
    public ArtifactPatternTypeModel CreateItemInArtifactAvailableTypes(bool localInitialization)
    {
      ArtifactPatternTypeModel createdItem;
      if (localInitialization)
      {
        createdItem = new ArtifactPatternTypeModel();
        createdItem.InitNew(this.EntityId, this);
      }
      else
      {
        createdItem = ViewModelService.InitViewModel<ArtifactPatternTypeModel>(this);
      }
      _artifactAvailableTypes.Add(this, createdItem);
      return (createdItem);
    }

    /// <summary>
    /// Same creation pattern as CreateItemInArtifactAvailableTypes, applied to the extension
    /// history.
    /// </summary>
    public PatternRecentHistoryViewModel CreateItemInExtensionHistoryEntries(bool localInitialization)
    {
      PatternRecentHistoryViewModel createdItem;
      if (localInitialization)
      {
        createdItem = new PatternRecentHistoryViewModel();
        createdItem.InitNew(this.EntityId, this);
      }
      else
      {
        createdItem = ViewModelService.InitViewModel<PatternRecentHistoryViewModel>(this);
      }
      _extensionHistoryEntries.Add(this, createdItem);
      return (createdItem);
    }

    /// <summary>
    /// Same creation pattern, applied to the refinement history. Items added here are not
    /// re-sorted, so the newest-first order from InitPatternElementViewData can break.
    /// </summary>
    public PatternRecentHistoryViewModel CreateItemInRefinementHistoryEntries(bool localInitialization)
    {
      PatternRecentHistoryViewModel createdItem;
      if (localInitialization)
      {
        createdItem = new PatternRecentHistoryViewModel();
        createdItem.InitNew(this.EntityId, this);
      }
      else
      {
        createdItem = ViewModelService.InitViewModel<PatternRecentHistoryViewModel>(this);
      }
      _refinementHistoryEntries.Add(this, createdItem);
      return (createdItem);
    }

    /// <summary>
    /// Yields each non-null id in a fixed order: the element itself, its stereotype, the new
    /// target, the configuration, the restriction stereotype and the default target. Because this
    /// is an iterator, the properties are read when the caller enumerates, not when the method is
    /// called. An element with only EntityId and StereoTypeId set yields two ids.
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
      if (NewTargetId != null)
      {
        yield return NewTargetId;
      }
      if (PatternElementConfigurationId != null)
      {
        yield return PatternElementConfigurationId;
      }
      if (RestrictionStereoTypeId != null)
      {
        yield return RestrictionStereoTypeId;
      }
      if (DefaultTargetEntityId != null)
      {
        yield return DefaultTargetEntityId;
      }
    }
    /// <summary>
    /// Extends the base list with the members of the three child collections, in the order
    /// extension history, refinement history, artifact types. ActiveHistoryEntries and SubElements
    /// are not added.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> pListToFill = base.GetChildren();
      pListToFill.AddRange(_extensionHistoryEntries.Cast<ViewModel>());
      pListToFill.AddRange(_refinementHistoryEntries.Cast<ViewModel>());
      pListToFill.AddRange(_artifactAvailableTypes.Cast<ViewModel>());
      return (pListToFill);
    }

    /// <summary>
    /// Removal goes straight to the private collection; no revalidation and no parent reset happen
    /// here.
    /// </summary>
    public void RemoveItemFromArtifactAvailableTypes(ArtifactPatternTypeModel item)
    {
      _artifactAvailableTypes.Remove(item);
    }
    public void RemoveItemFromExtensionHistoryEntries(PatternRecentHistoryViewModel item)
    {
      _extensionHistoryEntries.Remove(item);
    }
    public void RemoveItemFromRefinementHistoryEntries(PatternRecentHistoryViewModel item)
    {
      _refinementHistoryEntries.Remove(item);
    }

    /// <summary>
    /// Runs every per-property validator in turn, and each overwrites the stored error for its own
    /// property, so the outcome depends only on current values. Only Name, NewName and NewTargetId
    /// can record an error, and all three are gated by ShouldValidatePatternContextElementProperty.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateExtensionHistoryEntries();
      ValidateNewName();
      ValidateNewTargetId();
      ValidateStereoTypeHierarchy();
      ValidateIsPatternContextElement();
      ValidateAvailableParents();
      ValidateIsPlaceholderElement();
      ValidateTypeName();
      ValidateContextElementName();
      ValidateSubElementsSortCriteria();
      ValidateRefinementHistoryEntries();
      ValidateIsVisibleInHierarchy();
      ValidateArtifactAvailableTypes();
      ValidateHierarchicalStereoTypeId();
      ValidateTargetRequiredAccessKind();
      ValidatePatternElementConfigurationId();
      ValidateLabel();
      ValidatePosition();
      ValidateDescription();
      ValidateHasDescription();
      ValidateHasLabel();
      ValidateRestrictionStereoTypeHierarchicalId();
      ValidateRestrictionStereoTypeHierarchy();
      ValidateRestrictionStereoTypeName();
      ValidateRestrictionEntityType();
      ValidateRestrictionStereoTypeId();
      ValidateDefaultTargetEntityId();
      ValidateDefaultTargetEntityName();
      ValidateDefaultTargetEntityStereoTypeHierarchy();
      ValidateRestrictionStereoTypeConfigurationStatus();
      ValidateDefaultTargetEntityConfigurationStatus();
      ValidateDefaultTargetEntityStereoTypeHierarchicalId();
    }

    /// <summary>
    /// Each validator with an empty body passes null for its property, so that property never
    /// carries an error from this class.
    /// </summary>
    private void ValidateArtifactAvailableTypes()
    {
      string validationError = null;
      // Empty validation operation for ArtifactAvailableTypes.
      SetValidationError("ArtifactAvailableTypes", validationError);
    }

    private void ValidateAvailableParents()
    {
      string validationError = null;
      // Empty validation operation for AvailableParents.
      SetValidationError("AvailableParents", validationError);
    }

    private void ValidateContextElementName()
    {
      string validationError = null;
      // Empty validation operation for ContextElementName.
      SetValidationError("ContextElementName", validationError);
    }

    private void ValidateDefaultTargetEntityConfigurationStatus()
    {
      string validationError = null;
      // Empty validation operation for DefaultTargetEntityConfigurationStatus.
      SetValidationError("DefaultTargetEntityConfigurationStatus", validationError);
    }

    private void ValidateDefaultTargetEntityId()
    {
      string validationError = null;
      // Empty validation operation for DefaultTargetEntityId.
      SetValidationError("DefaultTargetEntityId", validationError);
    }

    private void ValidateDefaultTargetEntityName()
    {
      string validationError = null;
      // Empty validation operation for DefaultTargetEntityName.
      SetValidationError("DefaultTargetEntityName", validationError);
    }

    private void ValidateDefaultTargetEntityStereoTypeHierarchicalId()
    {
      string validationError = null;
      // Empty validation operation for DefaultTargetEntityStereoTypeHierarchicalId.
      SetValidationError("DefaultTargetEntityStereoTypeHierarchicalId", validationError);
    }

    private void ValidateDefaultTargetEntityStereoTypeHierarchy()
    {
      string validationError = null;
      // Empty validation operation for DefaultTargetEntityStereoTypeHierarchy.
      SetValidationError("DefaultTargetEntityStereoTypeHierarchy", validationError);
    }

    private void ValidateDescription()
    {
      string validationError = null;
      // Empty validation operation for Description.
      SetValidationError("Description", validationError);
    }

    private void ValidateExtensionHistoryEntries()
    {
      string validationError = null;
      // Empty validation operation for ExtensionHistoryEntries.
      SetValidationError("ExtensionHistoryEntries", validationError);
    }

    private void ValidateHasDescription()
    {
      string validationError = null;
      // Empty validation operation for HasDescription.
      SetValidationError("HasDescription", validationError);
    }

    private void ValidateHasLabel()
    {
      string validationError = null;
      // Empty validation operation for HasLabel.
      SetValidationError("HasLabel", validationError);
    }

    private void ValidateHierarchicalStereoTypeId()
    {
      string validationError = null;
      // Empty validation operation for HierarchicalStereoTypeId.
      SetValidationError("HierarchicalStereoTypeId", validationError);
    }

    private void ValidateIsPatternContextElement()
    {
      string validationError = null;
      // Empty validation operation for IsPatternContextElement.
      SetValidationError("IsPatternContextElement", validationError);
    }

    private void ValidateIsPlaceholderElement()
    {
      string validationError = null;
      // Empty validation operation for IsPlaceholderElement.
      SetValidationError("IsPlaceholderElement", validationError);
    }

    private void ValidateIsVisibleInHierarchy()
    {
      string validationError = null;
      // Empty validation operation for IsVisibleInHierarchy.
      SetValidationError("IsVisibleInHierarchy", validationError);
    }

    private void ValidateLabel()
    {
      string validationError = null;
      // Empty validation operation for Label.
      SetValidationError("Label", validationError);
    }

    /// <summary>
    /// Stores the localized empty-name error, or null, from GetValidationErrorForName. An empty
    /// Name on a non-context element therefore gets its error set again on every Validate pass.
    /// </summary>
    private void ValidateName()
    {
      string validationError = null;
      validationError = GetValidationErrorForName();
      SetValidationError("Name", validationError);
    }

    private void ValidateNewName()
    {
      string validationError = null;
      validationError = GetValidationErrorForNewName();
      SetValidationError("NewName", validationError);
    }

    private void ValidateNewTargetId()
    {
      string validationError = null;
      validationError = GetValidationErrorForNewTargetId();
      SetValidationError("NewTargetId", validationError);
    }

    /// <summary>
    /// Recomputes the three errors of a context element without assigning any property; other
    /// elements return at once. This matters because the result depends on the dialog's
    /// ApplyCreateFromPattern, a value that no setter here watches.
    /// </summary>
    internal void ValidatePatternContextElement()
    {
      if (!IsPatternContextElement)
      {
        return;
      }
      ValidateName();
      ValidateNewName();
      ValidateNewTargetId();
    }

    private void ValidatePatternElementConfigurationId()
    {
      string validationError = null;
      // Empty validation operation for PatternElementConfigurationId.
      SetValidationError("PatternElementConfigurationId", validationError);
    }

    private void ValidatePosition()
    {
      string validationError = null;
      // Empty validation operation for Position.
      SetValidationError("Position", validationError);
    }

    private void ValidateRefinementHistoryEntries()
    {
      string validationError = null;
      // Empty validation operation for RefinementHistoryEntries.
      SetValidationError("RefinementHistoryEntries", validationError);
    }

    private void ValidateRestrictionEntityType()
    {
      string validationError = null;
      // Empty validation operation for RestrictionEntityType.
      SetValidationError("RestrictionEntityType", validationError);
    }

    private void ValidateRestrictionStereoTypeConfigurationStatus()
    {
      string validationError = null;
      // Empty validation operation for RestrictionStereoTypeConfigurationStatus.
      SetValidationError("RestrictionStereoTypeConfigurationStatus", validationError);
    }

    private void ValidateRestrictionStereoTypeHierarchicalId()
    {
      string validationError = null;
      // Empty validation operation for RestrictionStereoTypeHierarchicalId.
      SetValidationError("RestrictionStereoTypeHierarchicalId", validationError);
    }

    private void ValidateRestrictionStereoTypeHierarchy()
    {
      string validationError = null;
      // Empty validation operation for RestrictionStereoTypeHierarchy.
      SetValidationError("RestrictionStereoTypeHierarchy", validationError);
    }

    private void ValidateRestrictionStereoTypeId()
    {
      string validationError = null;
      // Empty validation operation for RestrictionStereoTypeId.
      SetValidationError("RestrictionStereoTypeId", validationError);
    }

    private void ValidateRestrictionStereoTypeName()
    {
      string validationError = null;
      // Empty validation operation for RestrictionStereoTypeName.
      SetValidationError("RestrictionStereoTypeName", validationError);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string validationError = null;
      // Empty validation operation for StereoTypeHierarchy.
      SetValidationError("StereoTypeHierarchy", validationError);
    }

    private void ValidateStereoTypeId()
    {
      string validationError = null;
      // Empty validation operation for StereoTypeId.
      SetValidationError("StereoTypeId", validationError);
    }

    private void ValidateStereoTypeName()
    {
      string validationError = null;
      // Empty validation operation for StereoTypeName.
      SetValidationError("StereoTypeName", validationError);
    }

    private void ValidateSubElementsSortCriteria()
    {
      string validationError = null;
      // Empty validation operation for SubElementsSortCriteria.
      SetValidationError("SubElementsSortCriteria", validationError);
    }

    private void ValidateTargetRequiredAccessKind()
    {
      string validationError = null;
      // Empty validation operation for TargetRequiredAccessKind.
      SetValidationError("TargetRequiredAccessKind", validationError);
    }

    private void ValidateTypeName()
    {
      string validationError = null;
      // Empty validation operation for TypeName.
      SetValidationError("TypeName", validationError);
    }

    /// <summary>
    /// Called from the constructor; it gives SubElements its only instance.
    /// </summary>
    private void InitSubElements()
    {
      var subElements = new ObservableCompositeList();
      this._subElements = subElements;
    }

    /// <summary>
    /// Switches ActiveHistoryEntries to the extension history when applyExtendByPattern is true,
    /// and to the refinement history otherwise. The current NewTargetId is first stored as the
    /// selection of the opposite mode, so the outgoing target is treated as belonging to the mode
    /// being left.
    /// </summary>
    internal void InitActiveHistoryEntries(bool applyExtendByPattern, bool saveSelection)
    {
      if (applyExtendByPattern)
      {
        _refinementSelectedEntityId = NewTargetId;
      }
      else
      {
        _extensionSelectedEntityId = NewTargetId;
      }
      // Both lists are removed before one is added, so the result does not depend on which list
      // was active before the call.
      _activeHistoryEntries.RemoveList(RefinementHistoryEntries);
      _activeHistoryEntries.RemoveList(ExtensionHistoryEntries);
      _activeHistoryEntries.AddList(applyExtendByPattern ? ExtensionHistoryEntries : RefinementHistoryEntries);
      // Without saveSelection the active list still switches, but NewTargetId keeps its current
      // value.
      if (!saveSelection)
      {
        return;
      }
      // Restores the selection remembered for the mode now active, or, if none was stored, the
      // newest entry of that mode's history; an empty history gives null, which clears
      // NewTargetId. For example, pick X in extension mode; switching to refinement stores X as
      // the extension selection, and switching back restores X.
      var selectedEntityId = applyExtendByPattern ? _extensionSelectedEntityId : _refinementSelectedEntityId;

      if (selectedEntityId != null)
      {
        NewTargetId = selectedEntityId;
      }
      else
      {
        NewTargetId = GetDefaultHistoryEntryEntityId(applyExtendByPattern);
      }
    }

    /// <summary>
    /// This method returns <c>true</c> if the <see cref="NewTargetId"/> could be initialized
    /// without an open selection dialog. If that's not the case, the method will return <c>false</c>.
    /// </summary>
    internal bool TrySetNewTargetIdOnApplyPatternWithoutDialog(
      bool applyExtendByPattern,
      IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
    {
      // Returns true without touching NewTargetId or the dictionary.
      if (applyExtendByPattern && IsPatternContextElement)
      {
        // The entity ID of the context element is set from the existing entity.
        return (true);
      }
      // The history of the current mode is the only source consulted from here on.
      var contextHistoryEntries = applyExtendByPattern ? ExtensionHistoryEntries : RefinementHistoryEntries;

      if (IsPlaceholderElement)
      {
        return (TrySetNewTargetIdOnApplyPatternWithoutDialogForPlaceholderEntity(contextHistoryEntries, patternElementToDefaultTargetId));
      }

      return (TrySetNewTargetIdOnApplyPatternWithoutDialogForBoundaryEntity(contextHistoryEntries, patternElementToDefaultTargetId));
    }

    /// <summary>
    /// A placeholder is resolved only when its entity type is ProjectGroup or ViewGroup and exactly
    /// one history entry carries an element name equal to Name, ignoring case. The dictionary is
    /// not used on this path.
    /// </summary>
    internal bool TrySetNewTargetIdOnApplyPatternWithoutDialogForPlaceholderEntity(
      System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel> contextHistoryEntries,
      IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
    {
      if (contextHistoryEntries.Count == 0)
      {
        return (false);
      }
      var entityType = EntityId?.EntityTypeId;
      if ((entityType != "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup") &&
          (entityType != "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup"))
      {
        return (false);
      }
      // Tracks the single match; a second match makes the choice ambiguous and returns false with
      // NewTargetId unchanged. With Name "Docs", entries "docs" and "Images" set NewTargetId to
      // the first entry's id, while entries "docs" and "DOCS" return false.
      EntityId foundRecentlySettingEntityId = null;
      for (var i = 0; i < contextHistoryEntries.Count; i++)
      {
        var historyEntryToCheck = contextHistoryEntries[i];

        if (PlaceholderEntityHistoryEntryHasSameName(historyEntryToCheck))
        {
          if (foundRecentlySettingEntityId != null)
          {
            return (false);
          }
          foundRecentlySettingEntityId = historyEntryToCheck.RecentlySettingElementId;
        }
      }
      // With no match this assigns null, clearing any earlier target, and reports false.
      NewTargetId = foundRecentlySettingEntityId;
      return (foundRecentlySettingEntityId != null);
    }

    /// <summary>
    /// An invalid restriction stereotype configuration always requires the dialog. A valid
    /// default-target configuration records the newest history id in the dictionary and leaves
    /// NewTargetId alone. Otherwise only ProjectGroup elements are resolved, by setting NewTargetId
    /// to the newest entry; every other type returns false.
    /// </summary>
    internal bool TrySetNewTargetIdOnApplyPatternWithoutDialogForBoundaryEntity(
      System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel> contextHistoryEntries,
      IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
    {
      if (RestrictionStereoTypeConfigurationStatus == ConfigurationStatus.ConfigurationInvalid)
      {
        return (false);
      }
      if (DefaultTargetEntityConfigurationStatus == ConfigurationStatus.ConfigurationValid)
      {
        return (TrySetNewTargetIdOnApplyPatternWithoutDialog(contextHistoryEntries, patternElementToDefaultTargetId));
      }
      else
      {
        var entityType = EntityId?.EntityTypeId;
        if (entityType != "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
        {
          return (false);
        }
      }
      // An empty history yields null here, so NewTargetId is cleared and the element reports
      // false.
      NewTargetId = GetDefaultHistoryEntryEntityId(contextHistoryEntries);
      return (NewTargetId != null);
    }

    /// <summary>
    /// Stores the newest history id in the dictionary under this element, replacing any earlier
    /// value, even when the id is null. It returns whether a non-null id was found.
    /// </summary>
    private bool TrySetNewTargetIdOnApplyPatternWithoutDialog(
      System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel> contextHistoryEntries,
      IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
    {
      EntityId defaultHistoryEntryEntityId = GetDefaultHistoryEntryEntityId(contextHistoryEntries);

      patternElementToDefaultTargetId[this] = defaultHistoryEntryEntityId;
      return (defaultHistoryEntryEntityId != null);
    }

    /// <summary>
    /// Compares the entry's element name with Name case-insensitively under the invariant culture,
    /// so an entry named "REPORT" matches Name "report".
    /// </summary>
    private bool PlaceholderEntityHistoryEntryHasSameName(PatternRecentHistoryViewModel historyEntryToCheck)
    {
      return
        historyEntryToCheck.RecentlySettingElementName.Equals(Name,
                                                              StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Chooses the history list for the mode; true selects the extension history.
    /// </summary>
    private Ixtevo.RiaFramework.RiaViewData.EntityId GetDefaultHistoryEntryEntityId(bool applyExtendByPattern)
    {
      var contextHistoryEntries = applyExtendByPattern ? ExtensionHistoryEntries : RefinementHistoryEntries;
      return GetDefaultHistoryEntryEntityId(contextHistoryEntries);
    }

    /// <summary>
    /// Picks the entry with the latest SettingTime. OrderByDescending is stable, so among equal
    /// times the earliest entry in list order wins, which after the sort in
    /// InitPatternElementViewData is the one with the smaller DisplayName. An empty list gives
    /// null.
    /// </summary>
    private Ixtevo.RiaFramework.RiaViewData.EntityId GetDefaultHistoryEntryEntityId(
      System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternRecentHistoryViewModel> contextHistoryEntries)
    {
      if (contextHistoryEntries.Count == 0)
      {
        return (null);
      }
      return (contextHistoryEntries.OrderByDescending(i=>i.SettingTime).First().RecentlySettingElementId);
    }

    /// <summary>
    /// For the context element in refinement mode only, this sets the NewName and NewTargetId
    /// errors directly, bypassing ShouldValidatePatternContextElementProperty, so the errors apply
    /// even when the dialog is not creating from a pattern. The next Validate pass recomputes both
    /// errors through the gated checks.
    /// </summary>
    public void CheckContextElement(bool applyExtendByPattern)
    {
      if (!IsPatternContextElement)
      {
        return;
      }
      if (applyExtendByPattern)
      {
        return;
      }
      // Only check the NewName and NewTargetId.
      SetValidationError("NewName", ValidateNewNameAndGetValidationError());
      SetValidationError("NewTargetId", ValidateNewTargetIdAndGetValidationError());
    }

    /// <summary>
    /// Elements that are not artifacts, including one with a null EntityId, split AvailableParents
    /// on '|', so "Folder|Project" gives two entries. Artifact elements instead take the ParentType
    /// of each ArtifactAvailableTypes item, in order and keeping duplicates.
    /// </summary>
    public System.Collections.Generic.IList<string> GetAvailableParentTypes()
    {
      if (EntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")
      {
        return AvailableParents.Split('|').ToList();
      }
      System.Collections.Generic.IList<string> parentTypes = new System.Collections.Generic.List<string>();
      foreach (var artifactPatternTypeModel in ArtifactAvailableTypes)
      {
        parentTypes.Add(artifactPatternTypeModel.ParentType);
      }
      return parentTypes;
    }

    /// <summary>
    /// Flattens the HierarchicalStereoTypeId of every parent root stereotype of every artifact
    /// type, in collection order; with no artifact types the list is empty.
    /// </summary>
    public System.Collections.Generic.IList<string> GetArtifactParentRootStereoTypes()
    {
      System.Collections.Generic.IList<string> parentStereoTypeIds = new System.Collections.Generic.List<string>();
      foreach (var artifactPatternType in ArtifactAvailableTypes)
      {
        foreach (var artifactParentRootStereoType in artifactPatternType.ArtifactParentRootStereoTypes)
        {
          parentStereoTypeIds.Add(artifactParentRootStereoType.HierarchicalStereoTypeId);
        }
      }
      return parentStereoTypeIds;
    }

    /// <summary>
    /// Returns no error when the gate is off or Name has text; a null or empty Name gives the
    /// localized empty-name message.
    /// </summary>
    private string GetValidationErrorForName()
    {
      if (!ShouldValidatePatternContextElementProperty())
      {
        return null;
      }
      if (!string.IsNullOrEmpty(_name))
      {
        return null;
      }
      return LocalizeValidationError("PatternSettingsDialog_Validation_PatternElementNameIsEmpty");
    }

    /// <summary>
    /// Gated form of ValidateNewNameAndGetValidationError; CheckContextElement calls the ungated
    /// form directly.
    /// </summary>
    private string GetValidationErrorForNewName()
    {
      if (!ShouldValidatePatternContextElementProperty())
      {
        return null;
      }
      return ValidateNewNameAndGetValidationError();
    }

    private string ValidateNewNameAndGetValidationError()
    {
      if (!string.IsNullOrEmpty(_newName))
      {
        return null;
      }
      return LocalizeValidationError("PatternSettingDialog_Validation_NewNameIsEmpty");
    }

    private string GetValidationErrorForNewTargetId()
    {
      if (!ShouldValidatePatternContextElementProperty())
      {
        return null;
      }
      return ValidateNewTargetIdAndGetValidationError();
    }

    /// <summary>
    /// Only null counts as an error, and the message is fixed text rather than a localization key.
    /// </summary>
    private string ValidateNewTargetIdAndGetValidationError()
    {
      if (_newTargetId != null)
      {
        return null;
      }
      return "<NewTargetId> must not be null.";
    }

    /// <summary>
    /// Every non-context element is validated. A context element is validated when the top-most
    /// view model is not a PatternSettingDialogModel, or when it is one with ApplyCreateFromPattern
    /// set. A context element in a dialog that is not creating from a pattern therefore skips the
    /// Name, NewName and NewTargetId checks.
    /// </summary>
    private bool ShouldValidatePatternContextElementProperty()
    {
      if (!IsPatternContextElement)
      {
        return (true);
      }
      var patternSettingDialogModel = TopMostViewModel as PatternSettingDialogModel;
      if (patternSettingDialogModel == null)
      {
        return (true);
      }
      return (patternSettingDialogModel.ApplyCreateFromPattern);
    }

    /// <summary>
    /// Error texts come from LocalizationService, looked up by key.
    /// </summary>
    private string LocalizeValidationError(string validationErrorLocalizationKey)
    {
      return LocalizationService.Localize(validationErrorLocalizationKey);
    }

    /// <summary>
    /// Sorts both history lists newest first, breaking ties by DisplayName; the artifact types keep
    /// their view-data order.
    /// </summary>
    private void InitPatternElementViewData()
    {
      _extensionHistoryEntries.Sort((x, y) => { return (CompareHistoryEntries(x, y)); });
      _refinementHistoryEntries.Sort((x, y) => { return (CompareHistoryEntries(x, y)); });
    }

    /// <summary>
    /// The arguments are swapped for the time comparison to give descending order: x at 09:00 and y
    /// at 10:00 yields a positive result, which places y first. Equal times fall back to ascending
    /// DisplayName through the default string comparer, which is culture-sensitive.
    /// </summary>
    private int CompareHistoryEntries(PatternRecentHistoryViewModel x, PatternRecentHistoryViewModel y)
    {
      int result = Comparer<DateTime>.Default.Compare(y.SettingTime, x.SettingTime);
      if (result != 0)
      {
        return (result);
      }

      return (Comparer<string>.Default.Compare(x.DisplayName, y.DisplayName));
    }
  }
}
