/*
 * View model with one Name value that is filled from its view data and reports a validation entry
 * for that name. Name is loaded only through CopyFromViewData or SetName, and GetObservedEntityIds
 * yields nothing more than the model's own entity id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ContextStereoTypeViewData))]
	public class ContextStereoTypeViewModel: ValidatingViewModel
	{
		private string _name;
		public ContextStereoTypeViewModel()
		{
		}

		public string Name
		{
			get { return _name; }
			// Raises the Name change notification only when the new string differs, so copying
			// identical view data stays silent.
			internal set
			{
				if(_name != value)
				{
					_name = value;
					FirePropertyChanged( "Name" );
				}
			}
		}

		protected override void Validate()
		{
            ValidateName();
		}

        private void ValidateName()
        {
			#line hidden
			// errorMsg is never assigned, so SetValidationError is called for Name with null.
			string errorMsg = null;

			#line default

            SetValidationError("Name", errorMsg);
        }
		protected override void CopyFromViewData(ViewData viewData)
		{
			#pragma warning disable RS0030
			var contextStereoTypeViewData = (Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ContextStereoTypeViewData)viewData;
			#pragma warning restore RS0030

			Name = contextStereoTypeViewData.Name;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
		#pragma warning disable RS0030
			var contextStereoTypeViewData = (Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ContextStereoTypeViewData)viewData;
		#pragma warning restore RS0030
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		/// <summary>
		/// Writes the field directly, so no change notification is raised. Unlike the internal Name
		/// setter, it can be called from outside the assembly.
		/// </summary>
		public void SetName( string name )
		{
			_name = name;
		}
	}
}
