/*
 * Wraps a single child CreateProjectViewModel for a create-project dialog and keeps that child
 * linked to this model as its parent. The child arrives through the CreateProjectView setter,
 * through AddChild, or through CopyFromViewData, which asks ViewModelFactory for the model
 * matching the nested view data. CopyToViewData turns the child back into CreateProjectViewData,
 * and GetChildren reports it alongside the base class children.
 */
#pragma warning disable 1591

using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(GeneralCreateProjectDialogData))]
	public class GeneralCreateProjectDialogModel: global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private CreateProjectViewModel _createProjectView;
		
		public CreateProjectViewModel CreateProjectView
		{
			get
			{
				return _createProjectView;
			}
			set
			{
				if (_createProjectView != value)
				{
					_createProjectView = value;
					// The parent link is set before Validate and the notification run. Assigning
					// null just clears the field and leaves the previous child untouched.
					if (_createProjectView != null) _createProjectView.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("CreateProjectView");
				}
			}
		}
		
		public GeneralCreateProjectDialogModel() { }
		protected override void Validate()
		{
			ValidateCreateProjectView();
		}
		
		private void ValidateCreateProjectView()
		{
			
			string errorMessage = null;
			SetValidationError("CreateProjectView", errorMessage);
		}
		/// <summary>
		/// Appends the child field after the base list, even when that field is null.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.Add(_createProjectView);
			return result;
		}
		
		/// <summary>
		/// Assigns the field directly, bypassing the setter, so no Validate or PropertyChanged
		/// happens here. The parent link is still set for every child, including those passed on to
		/// the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CreateProjectView")
			{
				_createProjectView = (CreateProjectViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			GeneralCreateProjectDialogData theGeneralCreateProjectDialogViewData = (GeneralCreateProjectDialogData)viewData;
			
			// Null nested data yields a null child; otherwise the setter receives the factory
			// result and sets its parent.
			CreateProjectView = theGeneralCreateProjectDialogViewData.CreateProjectView != null ? ViewModelFactory.GetOrCreate<CreateProjectViewModel>(this, theGeneralCreateProjectDialogViewData.CreateProjectView) : null;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			GeneralCreateProjectDialogData theGeneralCreateProjectDialogViewData = (GeneralCreateProjectDialogData)viewData;
			
			// Converts the child back to CreateProjectViewData, or writes null when there is no
			// child.
			theGeneralCreateProjectDialogViewData.CreateProjectView = CreateProjectView != null ? CreateProjectView.GetViewData<CreateProjectViewData>() : null;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}


#pragma warning restore 1591
