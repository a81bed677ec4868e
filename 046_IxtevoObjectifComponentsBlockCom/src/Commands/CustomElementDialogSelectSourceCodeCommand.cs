/*
 * Lets the user pick a source code file for a custom element in a browser selection dialog and
 * writes the choice back into the dialog model. The overrides give the base selection command the
 * browser service operation, the input models, the tree filters and the dialog setup.
 * ProcessSelection receives the dialog's outcome and updates SourceCodeId and SourceCodeName.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// The CustomElementDialogSelectSourceCodeCommand
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(1000)]
	public class CustomElementDialogSelectSourceCodeCommand : SelectFromDialogAndProcessCmd<CustomElementDialogModel, SelectElementDialogModel>
	{
		protected override string ModelServiceId 
		{
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "QueryBrowser";
			}
		}


		protected override IEnumerable<ViewModel> GetInputViewModels(CustomElementDialogModel contextViewModel)
		{
			// When a file is already linked, a QueryBrowserInfoModel carrying its id as
			// PreLoadedEntityId is passed in, so the browser starts with that entity preloaded.
			// Otherwise the base input models are used.
			if (contextViewModel.SourceCodeId != null )
			{
					  var inputList = new List<ViewModel>
								 {
									  new QueryBrowserInfoModel
										   {
												PreLoadedEntityId = contextViewModel.SourceCodeId
										   }
								 };
					inputList.First().InitNew(null) ;
					return inputList;
			}

			return base.GetInputViewModels(contextViewModel);
		}

		public override IEnumerable<ViewModel> ProcessSelection(CustomElementDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			var selectedFile = dialogModel.SelectedElement;
			// A null selection clears both the id and the name. A selection the dialog marks
			// invalid adds a FileTypeMismatch error and leaves the model unchanged.
			if(selectedFile != null)
			{
				if(!dialogModel.SelectionIsValid)
				{
					ErrorProvider.Instance.AddError(
						new GeneralError(LocalizationService.BuildMessage("BlockComponent_Exceptions_FileTypeMismatch"), string.Empty));

					return null;
				}

				// The id is taken from any valid selected element, but the name only when that
				// element is a FileProductViewModel. For any other element type, the previous
				// SourceCodeName stays.
				contextViewModel.SourceCodeId = selectedFile.EntityId;
				var fileInfo = selectedFile as FileProductViewModel;

				if(fileInfo != null)
				{
					 contextViewModel.SourceCodeName = fileInfo.Name;
				}
			}
			else
			{
				contextViewModel.SourceCodeId = null;
				contextViewModel.SourceCodeName = null;
			}

			// Every path returns null, so a selection never yields further view models.
			return null;
		}

		protected override void SetupDialog(CustomElementDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// FileProductViewModel is the one valid type registered here. When the dialog has a
			// preloaded id, the browser tree is expanded down to that entity.
			dialogModel.AddValidViewModelType(typeof(FileProductViewModel));
			if(dialogModel.PreloadedEntityId != null)
			{
				 BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		protected override IEnumerable<Filter> GetFilters(CustomElementDialogModel contextViewModel)
		{
			// Keeps packages only where some element in their hierarchy carries the Fileproduct
			// stereotype, so packages with no such element drop out of the tree.
			var packageFilter = new Filter
							{
							ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
							CollectionName = "Packages",
							Condition = new PredicateCondition
												  {
												  PredicateType = "AnyElementInHierarchyHasStereotypeIn",
												  Param = "Fileproduct"
												  }
							};

			// The four IsOfType tests (package, directory product, file product, pattern) are
			// chained with OR. The final test, membership in the pattern hierarchy of the dialog's
			// OwnerEntityId, is chained with AND. CombinedCondition decides how that chain is
			// grouped.
			var topLevelFilter = new Filter
	                 {
				                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				                CollectionName = "*",
									 Condition = new CombinedCondition()
					                 .AddSubCondition(new PredicateCondition
									                 {
									                    PredicateType = "IsOfType",
									                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
									                 })
                                    .AddSubCondition(new PredicateCondition
									                 {
									                    CombinationOperatorToPreviousCondition = Operator.OR,
									                    PredicateType = "IsOfType",
									                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
									                 })
                                    .AddSubCondition(new PredicateCondition
									                 {
									                    CombinationOperatorToPreviousCondition = Operator.OR,
									                    PredicateType = "IsOfType",
									                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"
									                 })
                                    .AddSubCondition(new PredicateCondition
									                 {
									                    CombinationOperatorToPreviousCondition = Operator.OR,
									                    PredicateType = "IsOfType",
									                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
									                 })
											     .AddSubCondition(new PredicateCondition
											                   {
											                     CombinationOperatorToPreviousCondition = Operator.AND,
											                     PredicateType = "IsElementInPatternHierarchy",
											                     Param = contextViewModel.OwnerEntityId.Id,
											                     Negate = false
											                   })
			                      };

			// Both filters are returned, with the element filter ahead of the package filter.
			return new[] { topLevelFilter, packageFilter };
		}

		public override void Execute(CustomElementDialogModel contextViewModel, object contextView)
		{
			 base.Execute(contextViewModel, contextView);
		}

	}
}
