/*
 * Represents one organization node in the export dialog's tree. Each node holds display text, a
 * stereotype reference and two nested collections: projects, and further organizations of this
 * same type, so the tree can recurse to any depth. CopyFromViewData fills the scalars and then
 * rebuilds both collections, while GetChildren and AddChild expose and attach children by property
 * name.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    [ViewModel(typeof(ExportOrganizationDialogOrganizationViewData))]
    public class ExportOrganizationDialogOrganizationViewModel : ViewModel
    {
        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Backing lists shown only through the read-only Projects and ChildOrganizations wrappers
        /// built in the constructor.
        /// </summary>
        private readonly ViewModelCollection<ExportOrganizationDialogProjectViewModel> _projects = new ViewModelCollection<ExportOrganizationDialogProjectViewModel>();
        private readonly ViewModelCollection<ExportOrganizationDialogOrganizationViewModel> _childOrganizations = new ViewModelCollection<ExportOrganizationDialogOrganizationViewModel>();


        public ExportOrganizationDialogOrganizationViewModel()
        {
            Projects = new ReadOnlyObservableCollection<ExportOrganizationDialogProjectViewModel>(_projects);
            ChildOrganizations = new ReadOnlyObservableCollection<ExportOrganizationDialogOrganizationViewModel>(_childOrganizations);
        }

        /// <summary>
        /// Setters are internal and notify only when the value actually changes.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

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
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // The field is always overwritten. Notification follows a version-blind comparison, so
            // an id that differs only by version is stored silently.
            internal set
            {
                EntityId old = _stereoTypeId;
                _stereoTypeId = value;
                // Going from null to an id fires the event, while null to null does not. For
                // example, replacing an id with the same entity at a newer version updates the
                // field but raises no PropertyChanged.
                if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        public ReadOnlyObservableCollection<ExportOrganizationDialogProjectViewModel> Projects { get; private set; }

        /// <summary>
        /// Projects are listed before child organizations, after any base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_projects.Cast<ViewModel>());
            children.AddRange(_childOrganizations.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Dispatches on the property name. A mismatched child type fails at the cast and is
        /// neither added nor given a parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Projects):
                    _projects.Add((ExportOrganizationDialogProjectViewModel)childViewModel);
                    break;
                case nameof(ChildOrganizations):
                    _childOrganizations.Add((ExportOrganizationDialogOrganizationViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Applied after every branch, so base-handled children also get this node as their
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are set before the collections, so nested children are built after this node's
        /// own values are in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExportOrganizationDialogOrganizationViewData data = (ExportOrganizationDialogOrganizationViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            _projects.CopyFromViewDataCollection(this, data.Projects);
            _childOrganizations.CopyFromViewDataCollection(this, data.ChildOrganizations);
        }

        /// <summary>
        /// Reports up to two ids: the node's own and its stereotype's. Each is skipped while null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        public ReadOnlyObservableCollection<ExportOrganizationDialogOrganizationViewModel> ChildOrganizations { get; private set; }
    }
}
