/*
 * Organization pane that holds a list of task configuration view models. The list is filled from
 * OrganizationTaskConfigurationsPaneData or through AddChild, and callers see it only as a
 * read-only wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantUsingDirective
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.OrganizationTaskConfigurationsPaneData))]
    public class OrganizationTaskConfigurationsPaneModel : ViewModel
    {
        #region Std collections relations
        /// <summary>
        /// Only this class changes the collection, and the wrapper created in the constructor
        /// reflects each change.
        /// </summary>
        private readonly ViewModelCollection<ObjectifTaskConfigurationViewModel> _objectifTaskConfigurations = new ViewModelCollection<ObjectifTaskConfigurationViewModel>();

        public ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel> ObjectifTaskConfigurations { get; private set; }


        public OrganizationTaskConfigurationsPaneModel()
        {
            ObjectifTaskConfigurations = new ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel>(_objectifTaskConfigurations);
        }

        protected override List<ViewModel> GetChildren()
        {
            var elements = base.GetChildren() ;
            elements . AddRange( _objectifTaskConfigurations.Cast< ViewModel >() ); ;
            return elements;
        }

        /// <summary>
        /// Children named "ObjectifTaskConfigurations" join the list; others go to the base class.
        /// The parent is set on the child in both cases.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if ( propertyName == "ObjectifTaskConfigurations" )
            {
                _objectifTaskConfigurations.Add( (ObjectifTaskConfigurationViewModel) childViewModel );
            } 
            else
            {
                base . AddChild( childViewModel , propertyName ) ;
            }

            childViewModel.SetParentViewModel( this );
        }
		#endregion Std collections relations

        #region Std copying
        /// <summary>
        /// Throws InvalidCastException unless viewData is OrganizationTaskConfigurationsPaneData.
        /// The task list is rebuilt or updated from its ObjectifTaskConfigurations.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
			var data = ((Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.OrganizationTaskConfigurationsPaneData)viewData);
			_objectifTaskConfigurations.CopyFromViewDataCollection < Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationViewData >( this, data.ObjectifTaskConfigurations );
        }

        /// <summary>
        /// Yields only the pane's own EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Std copying
    }
}
