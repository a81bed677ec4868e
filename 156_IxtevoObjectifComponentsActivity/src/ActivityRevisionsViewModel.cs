/*
 * Holds the revision rows of one activity as child view models, filled from an
 * ActivityRevisionsViewData through CopyFromViewData and shown to bindings through a read-only
 * wrapper. Rows enter the private collection in one of three ways: CreateItemInActivityRevisions,
 * AddChild (routed by property name) or the view data copy. GetChildren then reports them to the
 * base class alongside its own children. The only entity observed is this model's own EntityId.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityRevisionsViewData))]
    public class ActivityRevisionsViewModel : ViewModel
    {
        /// <summary>
        /// The only mutable store of revisions; callers change it solely through the create and
        /// remove methods below, never through ActivityRevisions.
        /// </summary>
        private readonly ViewModelCollection<ProjectPlanRevisionViewModel> _activityRevisions = new ViewModelCollection<ProjectPlanRevisionViewModel>();

        public ActivityRevisionsViewModel()
        {
            // The wrapper shares this collection instance, so adds and removes made here raise
            // change notifications to anything bound to ActivityRevisions.
            this.ActivityRevisions = new ReadOnlyObservableCollection<ProjectPlanRevisionViewModel>(_activityRevisions);
        }

        public ReadOnlyObservableCollection<ProjectPlanRevisionViewModel> ActivityRevisions { get; }

        /// <summary>
        /// With localInitialization true the row is built here and initialised with this model's
        /// EntityId and this as parent; otherwise ViewModelService builds it. Either way it is
        /// appended and returned.
        /// </summary>
        public ProjectPlanRevisionViewModel CreateItemInActivityRevisions(bool localInitialization)
        {
            ProjectPlanRevisionViewModel result;
            if (localInitialization)
            {
                result = new ProjectPlanRevisionViewModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ProjectPlanRevisionViewModel>(this);
            }
            _activityRevisions.Add(this, result);

            return result;
        }

        public void RemoveItemFromActivityRevisions(ProjectPlanRevisionViewModel item)
        {
            _activityRevisions.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            // Revisions are appended after the base children, so any traversal over GetChildren
            // reaches them too.
            list.AddRange(_activityRevisions.Cast<ViewModel>());
			
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Only this property name targets the revisions collection; a child of another
                // type under it throws InvalidCastException on the cast.
                case nameof(ActivityRevisions):
                    _activityRevisions.Add((ProjectPlanRevisionViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including children the base class stored.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ActivityRevisionsViewData)viewData;
            _activityRevisions.CopyFromViewDataCollection(this, data.ActivityRevisions);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while EntityId is null, otherwise exactly one id.
            if (EntityId != null) yield return EntityId;
        }
    }
}
