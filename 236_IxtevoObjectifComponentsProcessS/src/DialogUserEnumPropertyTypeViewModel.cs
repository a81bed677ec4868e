/*
 * Presents the values of a dialog's enum property type as child view models. CopyFromViewData
 * loads view data values into the private _values collection. The framework can also hand children
 * in through AddChild under the property name "Values". GetChildren adds them to the base class's
 * child list, and Values exposes them read-only for binding.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(DialogUserEnumPropertyTypeViewData))]
	public class DialogUserEnumPropertyTypeViewModel : ViewModel
	{
		private readonly ViewModelCollection<DialogUserEnumPropertyTypeValueViewModel> _values = new ViewModelCollection<DialogUserEnumPropertyTypeValueViewModel>();

		public DialogUserEnumPropertyTypeViewModel() : base()
		{
			// Wraps the same collection instance, so adds and removes made on _values appear
			// through Values along with their change notifications.
			Values = new ReadOnlyObservableCollection<DialogUserEnumPropertyTypeValueViewModel>(_values);
		}

		public ReadOnlyObservableCollection<DialogUserEnumPropertyTypeValueViewModel> Values { get; private set; }

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// Value children are appended after whatever children the base class already reports.
			children.AddRange(_values.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Values":
				{
					// A child passed under "Values" that is not a
					// DialogUserEnumPropertyTypeValueViewModel makes this cast throw
					// InvalidCastException.
					_values.Add((DialogUserEnumPropertyTypeValueViewModel)childViewModel);
					break;
				}
				default:
				{
					base.AddChild(childViewModel, propertyName);
					break;
				}
			}

			// Runs for every property name, including those delegated to the base, so every child
			// added here gets this model as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var dialogUserEnumPropertyTypeViewData = (DialogUserEnumPropertyTypeViewData)viewData;
			_values.CopyFromViewDataCollection(this, dialogUserEnumPropertyTypeViewData.Values);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}
