/*
 * Represents one project group offered for selection. It carries a name, stereotype data, three
 * Guid identifiers, a pattern flag and a nested list of ProjectGroupMemberViewModel members.
 * CopyFromViewData fills all of these from SelectProjectGroupViewData, and AddChild and
 * GetChildren expose the members to the base view model tree. The setters are internal and raise
 * PropertyChanged only when a value really changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectProjectGroupViewData))]
    public class SelectProjectGroupViewModel : ViewModel
    { 
        /// <summary>
        /// Private, writable list of members. Other code sees it only through the read-only
        /// ChildProjectGroupMembers wrapper built in the constructor.
        /// </summary>
        private readonly ViewModelCollection<ProjectGroupMemberViewModel> _childProjectGroupMembers = new ViewModelCollection<ProjectGroupMemberViewModel>();

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private Guid _cuid;
        private Guid _uuid;
        private bool _isInPattern;

        private Guid _ouid;

        public string Name
        {
            get => this._name;
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged(nameof(this.Name));
                }
            }
        }

        public string StereoTypeName
        {
            get => this._stereoTypeName;
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeName));
                }
            }
        }


        public EntityId StereoTypeId
        {
            get => this._stereoTypeId;
            // Compares ids with EqualsIgnoreVersion, so an id that differs only in version
            // replaces the field without notifying. Going from null to an id notifies, and going
            // from null to null does not.
            internal set
            {
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }

            }

        }

        public string StereoTypeHierarchy
        {
            get => this._stereoTypeHierarchy;
            internal set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeHierarchy));
                }
            }
        }


        public ReadOnlyObservableCollection<ProjectGroupMemberViewModel> ChildProjectGroupMembers { get; private set; }

        public SelectProjectGroupViewModel()
        {
            this.ChildProjectGroupMembers = new (this._childProjectGroupMembers);
        }

        /// <summary>
        /// Appends the members after the base children, so anything walking the children reaches
        /// them last.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(this._childProjectGroupMembers.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Members arrive under the ChildProjectGroupMembers property name and are cast to the
        /// member type; any other name goes to the base. In either case this group becomes the
        /// child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(this.ChildProjectGroupMembers):
                    this._childProjectGroupMembers.Add((ProjectGroupMemberViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the scalar values first through their setters, each of which notifies only on
        /// change. It then fills the member list from the view data's ChildProjectGroupMembers. The
        /// cast requires a SelectProjectGroupViewData.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var selectProjectGroupViewData = (SelectProjectGroupViewData)viewData;
            this.Name = selectProjectGroupViewData.Name;
            this.StereoTypeName = selectProjectGroupViewData.StereoTypeName;
            this.StereoTypeId = selectProjectGroupViewData.StereoTypeId;
            this.StereoTypeHierarchy = selectProjectGroupViewData.StereoTypeHierarchy;
            this.Cuid = selectProjectGroupViewData.Cuid;
            this.Uuid = selectProjectGroupViewData.Uuid;
            this.IsInPattern = selectProjectGroupViewData.IsInPattern;
            this.Ouid = selectProjectGroupViewData.Ouid;
            this._childProjectGroupMembers.CopyFromViewDataCollection(this, selectProjectGroupViewData.ChildProjectGroupMembers);
        }

        /// <summary>
        /// Yields the group's own id and then its stereotype id, skipping either one when it is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (this.StereoTypeId != null)
                yield return this.StereoTypeId;
        }

        /// <summary>
        /// Guid is a value type compared by value, so assigning an equal Guid here, or to Uuid or
        /// Ouid, raises nothing.
        /// </summary>
        public Guid Cuid
        {
            get => this._cuid;
            internal set
            {
                if (this._cuid != value)
                {
                    this._cuid = value;
                    this.FirePropertyChanged(nameof(this.Cuid));
                }
            }
        }

        public Guid Uuid
        {
            get => this._uuid;
            internal set
            {
                if (this._uuid != value)
                {
                    this._uuid = value;
                    this.FirePropertyChanged(nameof(this.Uuid));
                }
            }
        }


        /// <summary>
        /// Boolean flag copied from the view data. It notifies only when its value flips.
        /// </summary>
        public bool IsInPattern
        {
            get => this._isInPattern;
            internal set
            {
                if (this._isInPattern != value)
                {
                    this._isInPattern = value;
                    this.FirePropertyChanged(nameof(this.IsInPattern));
                }
            }
        }

        public Guid Ouid
        {
            get => this._ouid;
            internal set
            {
                if (this._ouid != value)
                {
                    this._ouid = value;
                    this.FirePropertyChanged(nameof(this.Ouid));
                }
            }
        }
    }
}
