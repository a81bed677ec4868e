/*
 * Display model for a value property. CopyFromViewData copies stereotype hierarchy, name,
 * stereotype name and stereotype id from ValuePropertyViewData through internal setters that
 * notify only on a real change. The stereotype id is compared ignoring version.
 * GetObservedEntityIds reports the property's own id and its stereotype id when present.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof (ValuePropertyViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class ValuePropertyViewModel : ViewModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public ValuePropertyViewModel()
    {
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      internal set
      {
        // Strings compare by value; an equal assignment neither stores nor notifies.
        if (!(this._name != value))
          return;
        this._name = value;
        this.FirePropertyChanged("Name");
      }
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
        // The id is overwritten before the check, so a change in version alone is stored silently.
        EntityId stereoTypeId = this._stereoTypeId;
        this._stereoTypeId = value;
        // Notifies when a null id becomes non-null, or when a non-null old id fails
        // EqualsIgnoreVersion against the new one; two nulls stay silent.
        if ((!(stereoTypeId == null) || !(this._stereoTypeId != null)) && (stereoTypeId == null || stereoTypeId.EqualsIgnoreVersion(this._stereoTypeId)))
          return;
        this.FirePropertyChanged("StereoTypeId");
      }
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws for any other view data type; refreshing from identical data raises no
      // events.
      ValuePropertyViewData propertyViewData = (ValuePropertyViewData) viewData;
      this.StereoTypeHierarchy = propertyViewData.StereoTypeHierarchy;
      this.Name = propertyViewData.Name;
      this.StereoTypeName = propertyViewData.StereoTypeName;
      this.StereoTypeId = propertyViewData.StereoTypeId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Null ids are skipped, so a property with no stereotype yields only its own id.
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.StereoTypeId != null)
        yield return this.StereoTypeId;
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
