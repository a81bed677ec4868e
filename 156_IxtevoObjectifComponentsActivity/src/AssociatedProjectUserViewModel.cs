/*
 * Shows one user associated with a project: working time, the database user's name and identifier,
 * a time stamp, and an open-ended dictionary of extra values, all filled by CopyFromViewData. A
 * string indexer lets bindings read either an extra value or a root property by name. For that
 * reason every setter also raises an "Item[]" notification alongside its own property. The
 * database user identifier is reported as observed next to the model's own.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  [ViewModelAttribute(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AssociatedProjectUserViewData))]
  public class AssociatedProjectUserViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
  {
    #region Properties

    private long _workingTime;
    private string _databaseUserFullName;
    private global::Ixtevo.RiaFramework.RiaViewData.EntityId _databaseUserId;
    private Dictionary<string, object> _additionalValues;
    private global::System.DateTime _timeStamp;

    public long WorkingTime
    {
      get
      {
        return _workingTime;
      }
      internal set
      {
        if (_workingTime != value)
        {
          var oldValue = _workingTime;
          _workingTime = value;
          FirePropertyChanged(nameof(this.WorkingTime));
          // "Item[]" is the conventional property name for indexer changes; it tells bindings such
          // as this["WorkingTime"] to reread their value.
          FirePropertyChanged("Item[]");
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the databaseUserFullName.
    /// </summary>
    public string DatabaseUserFullName
    {
      get
      {
        return _databaseUserFullName;
      }
      internal set
      {
        if (_databaseUserFullName != value)
        {
          var oldValue = _databaseUserFullName;
          _databaseUserFullName = value;
          FirePropertyChanged(nameof(this.DatabaseUserFullName));
          FirePropertyChanged("Item[]");
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the databaseUserId.
    /// </summary>
    public global::Ixtevo.RiaFramework.RiaViewData.EntityId DatabaseUserId
    {
      get
      {
        return _databaseUserId;
      }
      internal set
      {
        // Unlike the other setters, this one replaces the field unconditionally. Only the named
        // notification depends on an identity change, ignoring version.
        var oldId = _databaseUserId;
        _databaseUserId = value;
        if ((oldId == null && _databaseUserId != null) ||
            (oldId != null && !oldId.EqualsIgnoreVersion(_databaseUserId)))
        {
          FirePropertyChanged(nameof(this.DatabaseUserId));
        }
        // Raised even when the identifier is unchanged, so indexer bindings refresh on every
        // assignment.
        FirePropertyChanged("Item[]");
      }
    }

    /// <summary>
    /// Gets or sets the additionalValues.
    /// </summary>
    public Dictionary<string, object> AdditionalValues
    {
      get
      {
        return _additionalValues;
      }
      private set
      {
        // Compared by reference, so a new dictionary with identical contents still counts as a
        // change.
        if (_additionalValues != value)
        {
          var oldValue = _additionalValues;
          _additionalValues = value;
          FirePropertyChanged(nameof(this.AdditionalValues));
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <summary>
    /// Exposes this model by an index values from the extensible data.
    /// </summary>
    public object this[string index]
    {
      get
      {
        // AdditionalValues
        if (_additionalValues != null && _additionalValues.ContainsKey(index))
        {
          return _additionalValues[index];
        }

        // Root properties
        if (index == nameof(this.WorkingTime))
        {
          return this.WorkingTime;
        }

        if (index == nameof(this.DatabaseUserFullName))
        {
          return this.DatabaseUserFullName;
        }

        if (index == nameof(this.DatabaseUserId))
        {
          return this.DatabaseUserId;
        }

        if (index == nameof(this.TimeStamp))
        {
          return this.TimeStamp;
        }

        // A name that matches neither an extra value nor a root property yields null. So does an
        // extra entry whose value is null, so callers cannot tell these two cases apart.
        return null;
      }
    }
    #endregion

    #region CopyFromViewData

    /// <summary>
    /// Copies all properties in this model from a given view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied from.
    /// </param>
    protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AssociatedProjectUserViewData)(viewData);
      this.WorkingTime = data.WorkingTime;
      this.DatabaseUserFullName = data.DatabaseUserFullName;
      this.DatabaseUserId = data.DatabaseUserId;
      this.TimeStamp = data.TimeStamp;
      // Only the dictionary reference is assigned, so the model shares the same instance held by
      // the view data rather than owning a separate copy.
      this.AdditionalValues = data.AdditionalValues;
    }
    #endregion

    #region EntityIdMethods

    /// <summary>
    /// Gets the EntityIds of child view models which are used by this ViewModel (e.g. IconEntityIds).
    /// </summary>
    protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
      // A null DatabaseUserId is skipped, leaving only the model's own identifier.
      if (this.DatabaseUserId != null)
      {
        yield return this.DatabaseUserId;
      }
    }
    #endregion

    /// <summary>
    /// Gets or sets the timeStamp.
    /// </summary>
    public global::System.DateTime TimeStamp
    {
      get
      {
        return _timeStamp;
      }
      internal set
      {
        if (_timeStamp != value)
        {
          var oldValue = _timeStamp;
          _timeStamp = value;
          FirePropertyChanged(nameof(this.TimeStamp));
          FirePropertyChanged("Item[]");
        }
      }
    }
  }
}
