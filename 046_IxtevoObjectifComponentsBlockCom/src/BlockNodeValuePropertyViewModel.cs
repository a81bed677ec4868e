/*
 * Display model for a value property of a block node. CopyFromViewData fills it from a
 * BlockNodeValuePropertyViewData through internal setters, and each setter raises PropertyChanged
 * only when its stored value really changes. The value type id and stereotype id are compared
 * ignoring version. GetObservedEntityIds reports the node's own id plus those two ids as the
 * entities this model observes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof (BlockNodeValuePropertyViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class BlockNodeValuePropertyViewModel : ViewModel
  {
    private string _defaultValue;
    private string _name;
    private string _blockValueTypeName;
    private EntityId _blockValueTypeId;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public string DefaultValue
    {
      get
      {
        return this._defaultValue;
      }
      internal set
      {
        // Strings compare by value, so assigning equal text, or null over null, neither stores nor
        // notifies.
        if (!(this._defaultValue != value))
          return;
        this._defaultValue = value;
        this.FirePropertyChanged(nameof (DefaultValue));
      }
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      internal set
      {
        if (!(this._name != value))
          return;
        this._name = value;
        this.FirePropertyChanged("Name");
      }
    }

    public string BlockValueTypeName
    {
      get
      {
        return this._blockValueTypeName;
      }
      internal set
      {
        if (!(this._blockValueTypeName != value))
          return;
        this._blockValueTypeName = value;
        this.FirePropertyChanged("BlockValueTypeName");
      }
    }

    public EntityId BlockValueTypeId
    {
      get
      {
        return this._blockValueTypeId;
      }
      internal set
      {
        // The new id is stored before the comparison, so a change of version alone replaces the
        // field without raising PropertyChanged.
        EntityId blockValueTypeId = this._blockValueTypeId;
        this._blockValueTypeId = value;
        // Returns silently when both ids are null, or when the old id is non-null and
        // EqualsIgnoreVersion holds. For example, old null and new X notifies, while old X and new
        // null notifies only if X.EqualsIgnoreVersion(null) returns false.
        if ((!(blockValueTypeId == null) || !(this._blockValueTypeId != null)) && (blockValueTypeId == null || blockValueTypeId.EqualsIgnoreVersion(this._blockValueTypeId)))
          return;
        this.FirePropertyChanged("BlockValueTypeId");
      }
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException for any other view data type. Because every setter
      // skips unchanged values, refreshing from identical data raises no events.
      BlockNodeValuePropertyViewData propertyViewData = (BlockNodeValuePropertyViewData) viewData;
      this.DefaultValue = propertyViewData.DefaultValue;
      this.Name = propertyViewData.Name;
      this.BlockValueTypeName = propertyViewData.BlockValueTypeName;
      this.BlockValueTypeId = propertyViewData.BlockValueTypeId;
      this.StereoTypeName = propertyViewData.StereoTypeName;
      this.StereoTypeId = propertyViewData.StereoTypeId;
      this.StereoTypeHierarchy = propertyViewData.StereoTypeHierarchy;
    }

    /// <summary>
    /// Null ids are skipped, so a property without a value type or stereotype yields only its own
    /// id, or nothing if it has no id yet.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.BlockValueTypeId != null)
        yield return this.BlockValueTypeId;
      if (this.StereoTypeId != null)
        yield return this.StereoTypeId;
    }

    /// <summary>
    /// Yields only the node's own id as the command context, without a null check.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      yield return this.EntityId;
    }

    public BlockNodeValuePropertyViewModel()
    {
    }

    public string StereoTypeName
    {
      get
      {
        return this._stereoTypeName;
      }
      internal set
      {
        if (!(this._stereoTypeName != value))
          return;
        this._stereoTypeName = value;
        this.FirePropertyChanged("StereoTypeName");
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return this._stereoTypeId;
      }
      internal set
      {
        // Uses the same version-insensitive rule as BlockValueTypeId: the field is overwritten
        // first, then a notification is raised unless both ids are null or the old id equals the
        // new one ignoring version.
        EntityId stereoTypeId = this._stereoTypeId;
        this._stereoTypeId = value;
        if ((!(stereoTypeId == null) || !(this._stereoTypeId != null)) && (stereoTypeId == null || stereoTypeId.EqualsIgnoreVersion(this._stereoTypeId)))
          return;
        this.FirePropertyChanged("StereoTypeId");
      }
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return this._stereoTypeHierarchy;
      }
      internal set
      {
        if (!(this._stereoTypeHierarchy != value))
          return;
        this._stereoTypeHierarchy = value;
        this.FirePropertyChanged(nameof (StereoTypeHierarchy));
      }
    }
  }
}
