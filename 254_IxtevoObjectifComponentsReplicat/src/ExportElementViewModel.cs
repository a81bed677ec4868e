/*
 * Holds the name of an element to be exported, read from its view data for display; with no
 * validation and no copy back, the name flows only from view data into this model.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// View model of an element to be exported
    /// </summary>
    [ViewModel(typeof(ExportElementViewData))]
    public class ExportElementViewModel : ViewModel
    {
        #region constructors 
        public ExportElementViewModel()
        {
        }
        #endregion constructors

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if view data of any other type is passed.
            ExportElementViewData data = (ExportElementViewData)viewData;
            Name = data.Name;
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when the model has no entity id, so it then observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public string Name
        {
            get => _name;
            internal set
            {
                // Reloading the same name raises no PropertyChanged event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private string _name;
    }
}
