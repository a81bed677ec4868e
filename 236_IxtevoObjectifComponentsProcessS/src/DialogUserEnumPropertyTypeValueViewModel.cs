/*
 * Holds one named value of a dialog's enum property type. CopyFromViewData sets Name from its view
 * data, and the setter raises a change notification only when the string actually differs. Nothing
 * is copied back. The model observes only its own entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(DialogUserEnumPropertyTypeValueViewData))]
	public class DialogUserEnumPropertyTypeValueViewModel : ViewModel
	{
		private string _name;

		public DialogUserEnumPropertyTypeValueViewModel() : base()
		{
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
					FirePropertyChanged("Name");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var dialogUserEnumPropertyTypeValueViewData = (DialogUserEnumPropertyTypeValueViewData)viewData;
			Name = dialogUserEnumPropertyTypeValueViewData.Name;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the model's own id only when it is set, so an unsaved value produces an empty
			// sequence.
			if (EntityId != null)
				yield return EntityId;
		}
	}
}
