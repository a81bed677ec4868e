/*
 * Describes one project user that the allocation dialog can offer, by display name, a database
 * user id and a user id. The setters are internal or private, and CopyFromViewData is how the data
 * arrives. There is no CopyToViewData override here, so this model writes nothing back.
 * GetObservedEntityIds reports the item's own id and both user ids.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AvailableProjectUserViewData))]
    public class AvailableProjectUserViewModel : ViewModel
    {
        #region Fields
        private String _databaseUserFullName;
        private EntityId _databaseUserId;
        private EntityId _userId;
        #endregion

        #region Constructor
        public AvailableProjectUserViewModel()
        {
        }
        #endregion
    #region Overridden methods
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (AvailableProjectUserViewData) viewData;
      DatabaseUserFullName = data.DatabaseUserFullName;
      DatabaseUserId      = data.DatabaseUserId;
      UserId              = data.UserId;
    }
    #endregion
    #region Properties
    public String DatabaseUserFullName
    {
      get { return _databaseUserFullName; }
      internal set
      {
        // String inequality compares by value, so equal text in a new string instance raises
        // nothing, while a change only in letter case does.
        if (_databaseUserFullName != value)
        {
          _databaseUserFullName = value;
          FirePropertyChanged("DatabaseUserFullName");
        }
      }
    }
    /// <summary>
    /// A notice is raised only when the id goes from null to a value, or when it changes by
    /// EqualsIgnoreVersion. A new id that differs only in version replaces the old one without a
    /// notice.
    /// </summary>
    public EntityId DatabaseUserId
    {
      get { return _databaseUserId; }
      internal set
      {
        var originalValue = _databaseUserId;
        _databaseUserId = value;
        if ((originalValue == null && _databaseUserId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_databaseUserId)))
        {
          FirePropertyChanged("DatabaseUserId");
        }
      }
    }
    /// <summary>
    /// Follows the same change rule as DatabaseUserId; because the setter is private, within this
    /// class only CopyFromViewData assigns it.
    /// </summary>
    public EntityId UserId
    {
      get { return _userId; }
      private set
      {
        var originalValue = _userId;
        _userId = value;
        if ((originalValue == null && _userId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_userId)))
        {
          FirePropertyChanged("UserId");
        }
      }
    }
      #endregion
      #region Methods
    /// <summary>
    /// Yields up to three ids, in the order own id, database user id, user id, and skips any that
    /// are null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (DatabaseUserId != null)
      {
        yield return DatabaseUserId;
      }
      if (UserId != null)
      {
        yield return UserId;
      }
    }
    #endregion

  
  }
}
