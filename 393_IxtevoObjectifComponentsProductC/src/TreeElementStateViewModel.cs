using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Current state of a tree element together with its outgoing transitions.
    /// </summary>
    [ViewModel(typeof (TreeElementStateViewData))]
	public class TreeElementStateViewModel : ViewModel
	{
		#region Private Fields

		private Dictionary<String, Object> _additionalValues;
		private readonly ViewModelCollection<TreeElementTransitionsViewModel> _outgoingTransitions = new ViewModelCollection<TreeElementTransitionsViewModel>();
        #endregion

        #region Construction

		public TreeElementStateViewModel() : base()
		{
			// Built once over the backing collection, so the same wrapper instance follows every
			// later add or copy.
			OutgoingTransitions = new ReadOnlyObservableCollection<TreeElementTransitionsViewModel>(_outgoingTransitions);
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// The associated transition(s) of the current state.
		/// </summary>
		public ReadOnlyObservableCollection<TreeElementTransitionsViewModel> OutgoingTransitions { get; private set; }

		/// <summary>
		/// Dictionary with additional values. A DataController can provide additional values upon
		/// the request of a ViewModel.
		/// </summary>
		public Dictionary<String, Object> AdditionalValues
		{
			get { return _additionalValues; }
			private set {
				if (_additionalValues != value)
				{
					_additionalValues = value; 
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Gets the value for the given index from the additional values.
		/// </summary>
		/// <param name="index">The name of the value.</param>
		public object this[String index]
		{
			get
			{
				// Read only; anything missing from the additional values, or a null dictionary,
				// reads as null.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				return null;
			}
		}
		#endregion

		#region Child Nodes
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> childViewModels = base.GetChildren();
			childViewModels.AddRange(_outgoingTransitions.Cast<ViewModel>());
			return childViewModels;
		}

		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			// Children for "OutgoingTransitions" go into the local collection instead of the base;
			// the parent is set either way.
			if (propertyName == "OutgoingTransitions")
			{
				_outgoingTransitions.Add((TreeElementTransitionsViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region Copy Functions
		protected override void CopyFromViewData(ViewData viewData)
		{
			TreeElementStateViewData viewData_ = (TreeElementStateViewData) viewData;
			// Transitions are copied before AdditionalValues, matching the order used for file
			// rows.
			_outgoingTransitions.CopyFromViewDataCollection(this, viewData_.OutgoingTransitions);
			this.AdditionalValues = viewData_.AdditionalValues;
		}
		#endregion

		#region Observed Entity Ids
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
    }
}
