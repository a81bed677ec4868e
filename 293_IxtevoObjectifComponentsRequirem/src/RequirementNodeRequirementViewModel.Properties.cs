/*
 * Defines the node's bindable properties and the backing collection of satisfies relationships.
 * Only RequirementName and IsQueryOnly have public setters, and only they rerun Validate before
 * announcing a change. The rest are set internally and just raise PropertyChanged. EntityId
 * properties notify only when the id changes ignoring version, other reference-type values use !=,
 * and the relationship list is exposed as a read-only wrapper over a private collection.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class RequirementNodeRequirementViewModel
  {
    /// <summary>
    /// Created by the field initializer, so it exists before the constructor wraps it, and it is
    /// never replaced.
    /// </summary>
    private readonly ViewModelCollection<RequirementSatisfiedByViewModel> _satisfiesReqRships = new ViewModelCollection<RequirementSatisfiedByViewModel>();
    public RequirementNodeRequirementViewModel()
    {
      // ReadOnlyObservableCollection requires an ObservableCollection, so ViewModelCollection
      // derives from it. The wrapper passes on changes made to the inner collection, so callers
      // see additions but cannot add items themselves.
      SatisfiesReqRships = new ReadOnlyObservableCollection<RequirementSatisfiedByViewModel>(_satisfiesReqRships);
      // Registers the collection with the framework's child observation; this is done once, since
      // the field is readonly.
      ObserveChildren(_satisfiesReqRships);
    }

    private string _requirementName;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.RequirementName), EditFieldStyle.Text)]
    public string RequirementName
    {
      get
      {
        return _requirementName;
      }
      set
      {
        if (_requirementName != value)
        {
          _ = _requirementName;
          _requirementName = value;
          // Validate runs before the notification so listeners see the current errors.
          Validate();
          FirePropertyChanged(nameof(RequirementName));
        }
      }
    }

    private string _stereoTypeName;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.StereoTypeName))]
    [ViewModelCommand(CommandNames.SelectMetaType, typeof(MetaRequirementTypeRequirement))]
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
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    private EntityId _stereoTypeId;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.StereoTypeId))]
    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        // The new id is stored even when equal. Null to X notifies; X to the same id with another
        // version stays silent.
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    private string _identifier;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.Identifier))]
    public string Identifier
    {
      get
      {
        return _identifier;
      }
      // The setter is internal, so Identifier is read-only outside this assembly, and no
      // validation runs when it changes.
      internal set
      {
        if (_identifier != value)
        {
          _identifier = value;
          FirePropertyChanged(nameof(Identifier));
        }
      }
    }

    private bool _isQueryOnly;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.IsQueryOnly), EditFieldStyle.None)]
    [BindingsGenerator.EditAccessReadonlyAttribute]
    public bool IsQueryOnly
    {
      get
      {
        return _isQueryOnly;
      }
      set
      {
        if (_isQueryOnly != value)
        {
          _ = _isQueryOnly;
          _isQueryOnly = value;
          Validate();
          FirePropertyChanged(nameof(IsQueryOnly));
        }
      }
    }

    /// <summary>
    /// Assigned only in the constructor; the private setter keeps the reference fixed for bindings.
    /// </summary>
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.SatisfiesReqRships), EditFieldStyle.None)]
    [BindingsGenerator.EditAccessReadonlyAttribute]
    public ReadOnlyObservableCollection<RequirementSatisfiedByViewModel> SatisfiesReqRships { get; private set; }

    private string _content;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.Content))]
    public string Content
    {
      get
      {
        return _content;
      }
      internal set
      {
        if (_content != value)
        {
          _content = value;
          FirePropertyChanged(nameof(Content));
        }
      }
    }

    private byte[] _currentStateIcon;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.CurrentStateIcon))]
    public byte[] CurrentStateIcon
    {
      get
      {
        return _currentStateIcon;
      }
      internal set
      {
        // Array != compares references: a new array with identical bytes notifies, while changing
        // bytes inside the current array does not.
        if (_currentStateIcon != value)
        {
          _currentStateIcon = value;
          FirePropertyChanged(nameof(CurrentStateIcon));
        }
      }
    }

    private string _currentStateName;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.CurrentStateName))]
    public string CurrentStateName
    {
      get
      {
        return _currentStateName;
      }
      internal set
      {
        if (_currentStateName != value)
        {
          _currentStateName = value;
          FirePropertyChanged(nameof(CurrentStateName));
        }
      }
    }

    private EntityId _currentStateId;
    [ViewModelProperty(nameof(RequirementNodeRequirementViewData.CurrentStateId))]
    public EntityId CurrentStateId
    {
      get
      {
        return _currentStateId;
      }
      internal set
      {
        EntityId oldValue = _currentStateId;
        _currentStateId = value;
        // Same version-insensitive check as StereoTypeId: the new id is always stored, and a
        // change of version alone stays silent.
        if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
        {
          FirePropertyChanged(nameof(CurrentStateId));
        }
      }
    }
  }
}
