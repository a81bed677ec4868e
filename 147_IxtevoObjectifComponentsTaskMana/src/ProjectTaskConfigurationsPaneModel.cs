/*
 * Project pane that holds a list of task configuration view models filled from
 * ProjectTaskConfigurationsPaneData, plus a selected item. The list is exposed read-only. The
 * selection is checked against the list each time it is read, and dropped if its item is gone.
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
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ProjectTaskConfigurationsPaneData))]
    public class ProjectTaskConfigurationsPaneModel : ViewModel
    {
        #region Std collections relations
        /// <summary>
        /// Only this class changes the collection, and the wrapper created in the constructor
        /// reflects each change.
        /// </summary>
        private readonly ViewModelCollection<ObjectifTaskConfigurationViewModel> _objectifTaskConfigurations = new ViewModelCollection<ObjectifTaskConfigurationViewModel>();

        public ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel> ObjectifTaskConfigurations { get; private set; }


        public ProjectTaskConfigurationsPaneModel()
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
        /// Children named "ObjectifTaskConfigurations" are cast and added to the list; others go to
        /// the base class. The parent is set in both cases.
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
        /// Throws InvalidCastException unless viewData is ProjectTaskConfigurationsPaneData. The
        /// collection helper updates the list from its ObjectifTaskConfigurations.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
			var data = ((Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ProjectTaskConfigurationsPaneData)viewData);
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
        #region Std nonmergable members
		private ViewModel _selectedItem;

        public ViewModel SelectedItem
        {
            // Reading clears a selection that is no longer in the list and raises no event for
            // that reset. For example, after a refresh removes the selected item, this returns
            // null.
            get
            {
                if ( VerifySelectedItem( _selectedItem ) == false )
                {
                    _selectedItem = null;
                }
                return _selectedItem;
            }
            set
            {
                // Assigning the current value again raises no event. The setter does not check
                // that the item belongs to the list; the getter does.
                if ( _selectedItem != value )
                {
                    _selectedItem = value;
                    FirePropertyChanged ( "SelectedItem" );
                }
            }
        }

        /// <summary>
        /// Null always counts as invalid. Otherwise the item must be the same instance as one in
        /// ObjectifTaskConfigurations.
        /// </summary>
        private bool VerifySelectedItem( ViewModel selectedItem )
        {
            if ( selectedItem == null )
            {
                return false ;
            }

            return ObjectifTaskConfigurations.Any( cur => cur == selectedItem ) ;
        }
		#endregion Std nonmergable members
    }
}
