/*
 * Models one organization node in the import dialog's tree, with a name, a template flag and
 * nested child organizations of the same type, so the hierarchy can recurse to any depth.
 * CopyFromViewData sets the scalars and rebuilds the children. GetChildren and AddChild let the
 * framework walk and attach them under the ChildOrganizations property name.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    [ViewModel(typeof(ImportOrganizationDialogOrganizationViewData))]
    public class ImportOrganizationDialogOrganizationViewModel : ViewModel
    {
        private string _name;

        private bool _isTemplate;

        /// <summary>
        /// Backing list behind the read-only ChildOrganizations wrapper; only this node adds to it.
        /// </summary>
        private readonly ViewModelCollection<ImportOrganizationDialogOrganizationViewModel> _childOrganizations = new ViewModelCollection<ImportOrganizationDialogOrganizationViewModel>();

        public ImportOrganizationDialogOrganizationViewModel()
        {
            ChildOrganizations = new ReadOnlyObservableCollection<ImportOrganizationDialogOrganizationViewModel>(_childOrganizations);
        }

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

        /// <summary>
        /// Loaded from view data through the internal setter, which notifies only when the flag
        /// flips.
        /// </summary>
        public bool IsTemplate
        {
            get
            {
                return _isTemplate;
            }
            internal set
            {
                if (_isTemplate != value)
                {
                    _isTemplate = value;
                    FirePropertyChanged(nameof(IsTemplate));
                }
            }
        }

        public ReadOnlyObservableCollection<ImportOrganizationDialogOrganizationViewModel> ChildOrganizations { get; private set; }

        /// <summary>
        /// Adds the child organizations after whatever the base class reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_childOrganizations.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Only ChildOrganizations is handled here; other names go to the base. A child that is not
        /// an ImportOrganizationDialogOrganizationViewModel throws at the cast before it is
        /// parented.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ChildOrganizations):
                    _childOrganizations.Add((ImportOrganizationDialogOrganizationViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;

            }
            // Every successfully routed child, including base-handled ones, gets this node as
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Name and IsTemplate are set first, then the nested organizations are rebuilt from the
        /// view data, recursing through this same method for each child.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportOrganizationDialogOrganizationViewData data = (ImportOrganizationDialogOrganizationViewData)viewData;
            Name = data.Name;
            IsTemplate = data.IsTemplate;
            _childOrganizations.CopyFromViewDataCollection(this, data.ChildOrganizations);
        }

        /// <summary>
        /// Yields this node's id when it is set, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
