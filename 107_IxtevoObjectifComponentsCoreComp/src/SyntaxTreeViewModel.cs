/*
 * Represents one syntax tree entry. It holds the assigned language, the entity type, the tree
 * itself as a list of objects, and a reference to the SourceFileInfoViewModel of the file it
 * belongs to. Scalar setters store the value, revalidate and notify. The SourceFileInfoView setter
 * also makes this view model the parent of the new file view model. CopyFromViewData turns the
 * nested file data into a view model through ViewModelFactory.GetOrCreate, and CopyToViewData
 * turns it back into view data, so the file travels as a nested object in both directions.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SyntaxTreeViewData))]
	public class SyntaxTreeViewModel : ValidatingViewModel
	{
	
		public SyntaxTreeViewModel() 
		{

		}

	
		private string _assignedLanguage = default(string);
		public string AssignedLanguage
		{
			get
			{
				return _assignedLanguage;
			}
			set
			{
				if(_assignedLanguage != value)
				{
					string oldValue = _assignedLanguage;
					_assignedLanguage = value;
					Validate();
					FirePropertyChanged("AssignedLanguage");
				}
			}
		}

		private void ValidateAssignedLanguage()
		{
			string errorResult = null;
			SetValidationError("AssignedLanguage", errorResult);           		
		}

	
		private List<object> _syntaxTree = default(List<object>);
		public List<object> SyntaxTree
		{
			get
			{
				return _syntaxTree;
			}
			set
			{
				// List<object> has no value equality, so this is a reference check. A new list
				// with the same items counts as a change, while items added to the current list
				// are not noticed here.
				if(_syntaxTree != value)
				{
					List<object> oldValue = _syntaxTree;
					_syntaxTree = value;
					Validate();
					FirePropertyChanged("SyntaxTree");
				}
			}
		}

		private void ValidateSyntaxTree()
		{
			string errorResult = null;
			SetValidationError("SyntaxTree", errorResult);           		
		}

	
		private string _entityType = default(string);
		public string EntityType
		{
			get
			{
				return _entityType;
			}
			set
			{
				if(_entityType != value)
				{
					string oldValue = _entityType;
					_entityType = value;
					Validate();
					FirePropertyChanged("EntityType");
				}
			}
		}

		private void ValidateEntityType()
		{
			string errorResult = null;
			SetValidationError("EntityType", errorResult);           		
		}

	
		protected override void Validate()
		{
			// Any single setter call reruns all four checks, including the one for
			// SourceFileInfoView.
			ValidateAssignedLanguage();
			ValidateSyntaxTree();
			ValidateEntityType();
			ValidateSourceFileInfoView();
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			SyntaxTreeViewData vd = (SyntaxTreeViewData)viewData;
			AssignedLanguage = vd.AssignedLanguage;
			EntityType = vd.EntityType;
			SyntaxTree = vd.SyntaxTree;
			// A null nested view data clears the reference. Otherwise GetOrCreate is called with
			// this view model and the nested view data, and the result goes through the setter,
			// which also sets its parent.
			SourceFileInfoView = vd.SourceFileInfoView != null ? ViewModelFactory.GetOrCreate<SourceFileInfoViewModel>(this, vd.SourceFileInfoView) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			SyntaxTreeViewData vd = (SyntaxTreeViewData)viewData;
			vd.AssignedLanguage = AssignedLanguage;
			vd.EntityType = EntityType;
			vd.SyntaxTree = SyntaxTree;
			// Null stays null; otherwise the child builds its own view data through GetViewData.
			vd.SourceFileInfoView = SourceFileInfoView != null ? SourceFileInfoView.GetViewData<SourceFileInfoViewData>() : null;
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)


			{
				yield return EntityId;
			}
		}
	
		private SourceFileInfoViewModel _sourceFileInfoView;
		public SourceFileInfoViewModel SourceFileInfoView
		{
			get
			{
				return _sourceFileInfoView;
			}
			set
			{
				if(_sourceFileInfoView != value)
				{
					SourceFileInfoViewModel oldValue = _sourceFileInfoView;
					_sourceFileInfoView = value;
					// Only a non-null new child gets its parent set. This setter does not change
					// the previous child's parent link.
					if(_sourceFileInfoView != null)
					{
						_sourceFileInfoView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SourceFileInfoView");
				}
			}
		}

		private void ValidateSourceFileInfoView()
		{
			string errorResult = null;
			SetValidationError("SourceFileInfoView", errorResult);           		
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// Appends the one file view model after the base children.
			children.Add(_sourceFileInfoView);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "SourceFileInfoView")
			{
				// Assigns the field directly rather than through the property, so Validate and the
				// SourceFileInfoView notification do not run here. The parent link is set below
				// instead.
				_sourceFileInfoView = (SourceFileInfoViewModel)childViewModel;
			}
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}
	}
}
