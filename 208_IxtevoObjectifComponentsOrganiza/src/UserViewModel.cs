/*
 * Holds the display data of one user row: name, login, user id, and the name and id of the parent
 * organization. CopyFromViewData fills all five through internal setters that raise
 * PropertyChanged only on a real change, with ids compared ignoring their version.
 * GetObservedEntityIds reports the row's own id plus whichever of the user and organization ids
 * are set.
 */
#region

using System.Collections.Generic;

using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    //-----------------------------------------------------------------------------------------------------------
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(UserViewData))]
    public class UserViewModel : ViewModel
    {
        #region Constructors

        #endregion
        #region Methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type; the five setters
            // are independent, so their order does not matter, and nulls in the view data are
            // copied as nulls.
            var specificViewData = (UserViewData)viewData;
            Name = specificViewData.Name;
            DatabaseUserId = specificViewData.DatabaseUserId;
            DatabaseUserLogin = specificViewData.DatabaseUserLogin;
            ParentOrganizationName = specificViewData.ParentOrganizationName;
            ParentOrganizationId = specificViewData.ParentOrganizationId;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids in fixed order: the row's own id, the user id, then the
            // organization id. Nulls are skipped, so a user without a parent organization observes
            // at most two.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }

            if (ParentOrganizationId != null)
            {
                yield return ParentOrganizationId;
            }
        }

        #endregion
        #region Properties

        //-------------------------------------------------------------------------------------------------------
        private string _name;

        //-------------------------------------------------------------------------------------------------------
        public string Name
        {
            get { return _name; }
            internal set
            {
                // String != compares ordinally, so a change in letter case alone counts as a
                // change and raises the event.
                if (_name != value)
            {
                _name = value;
                FirePropertyChanged(nameof(Name));
            }
            }
        }

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private EntityId _databaseUserId;

        //-------------------------------------------------------------------------------------------------------
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            internal set
            {
                // The field is always overwritten, but the event is raised only when the entity
                // changes: null to an id, or an id that is not equal ignoring version. A newer
                // version of the same user updates the field silently, and null to null raises
                // nothing.
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                if (oldValue == null && _databaseUserId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private string _parentOrganizationName;

        //-------------------------------------------------------------------------------------------------------
        public string ParentOrganizationName
        {
            get { return _parentOrganizationName; }
            internal set
            {
                if (_parentOrganizationName != value)
            {
                _parentOrganizationName = value;
                FirePropertyChanged(nameof(ParentOrganizationName));
            }
            }
        }

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private string _databaseUserLogin;

        //-------------------------------------------------------------------------------------------------------
        public string DatabaseUserLogin
        {
            get { return _databaseUserLogin; }
            internal set
            {
                // An equal login, including null replacing null, raises no event.
                if (_databaseUserLogin != value)
                {
                    _databaseUserLogin = value;
                    FirePropertyChanged(nameof(DatabaseUserLogin));
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private EntityId _parentOrganizationId;

        //-------------------------------------------------------------------------------------------------------
        public EntityId ParentOrganizationId
        {
            get { return _parentOrganizationId; }
            internal set
            {
                // Same rule as DatabaseUserId: moving the user to another organization raises the
                // event, while a version change of the same organization does not.
                var oldValue = _parentOrganizationId;
                _parentOrganizationId = value;
                if (oldValue == null && _parentOrganizationId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_parentOrganizationId))
                {
                    FirePropertyChanged(nameof(ParentOrganizationId));
                }
            }
        }

        #endregion
    }
}
