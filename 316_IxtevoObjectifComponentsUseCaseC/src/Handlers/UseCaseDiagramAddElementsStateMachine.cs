/*
 * Handles a left click on a use case diagram window by opening a select-elements dialog and
 * inserting one diagram node for each element the user picks. The click point is divided by the
 * zoom and kept in InsertPosition, which ProcessSelection later reads as the first node's
 * position; Init can set it directly. QueryDialog runs the browser query operation with a type
 * filter, a stereotype filter and a filter that drops the diagram's own entity, then registers the
 * view model types the dialog accepts. ProcessSelection builds the nodes, reports elements it
 * cannot build, and sends the nodes to the diagram service insert operation. If anything throws
 * there, the nodes already created are removed and the exception is rethrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
	[AddHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
	public class UseCaseDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
	{
		#region model service specialization interface

		/// <summary>
		/// QueryDialog uses this service id and OperationId to run the browser query that returns
		/// the dialog view model.
		/// </summary>
		private string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		private string OperationId
		{
			get { return "QueryBrowserForSelectElements"; }
		}

		/// <summary>
		/// Only the diagram window itself is refreshed after the browser query.
		/// </summary>
		private System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(UseCaseDiagramWindowModel contextViewModel)
		{
			return new System.Collections.Generic.List<ViewModel> { contextViewModel };
		}

		#endregion
		/// <summary>
		/// Holds the position in zoom-independent diagram units. Because the X and Y assignments
		/// compile on this property, SemanticPoint is a reference type, so these writes also change
		/// the object they were copied from.
		/// </summary>
		private SemanticPoint InsertPosition { get; set; }

		#region event handling methods

		[SemanticEventHandler(new[] { SemanticEvents.MouseLeftButtonDown })]
		public override HandlerResponse LeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
		{
			LeftButtonDownEventParams args = semanticEventParams as LeftButtonDownEventParams;
			// A click on any other view model deactivates this state machine and leaves the event
			// unhandled for other handlers.
			if (!(args.ViewModel is UseCaseDiagramWindowModel))
			{
				IsActive = false;
				return HandlerResponse.Unhandled;
			}

			UseCaseDiagramWindowModel diagramViewModel = (UseCaseDiagramWindowModel)args.ViewModel;
			InsertPosition = args.SemanticPoint;
			// Divides by the zoom and rounds to whole units; for example X 300 at zoom 1.5 gives
			// 200, and 301 at zoom 2 gives 150.5, which Math.Round's default to-even rule turns
			// into 150.
			InsertPosition.X = System.Math.Round(InsertPosition.X / diagramViewModel.Zoom);
			InsertPosition.Y = System.Math.Round(InsertPosition.Y / diagramViewModel.Zoom);

			// query for selected elements
			SelectElementsDialogModel dlgVM = (SelectElementsDialogModel)QueryDialog(diagramViewModel);
			// Cancelling the dialog skips insertion, but the event still counts as handled below.
			if (ViewModelService.ViewService.ShowDialog(dlgVM, args.ContainerWindow, null))
			{
				// if res == ok, process selection
				ProcessSelection(diagramViewModel, dlgVM, true /*execute asnyc*/);
			}

			return HandlerResponse.Handled; // permit to update added UseCase position
		}

		#endregion

		#region AbstractParallelStateMachine interface

		/// <summary>
		/// ProcessSelection uses this service id and InsertOperationId to send the new nodes to the
		/// server.
		/// </summary>
		protected string DiagramServiceId
		{
			get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
		}

		protected string InsertOperationId
		{
			get { return "InsertIntermediaryNodesAndEdges"; }
		}

		/// <summary>
		/// Stores only the insert position, which ProcessSelection uses as the first node's
		/// position.
		/// </summary>
		public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
		{
			InsertPosition = insertPosition;
		}

		#endregion

		#region hook methods

		/// <summary>
		/// Runs the query synchronously so the dialog view model is returned at once and can be
		/// cast and configured before it is shown.
		/// </summary>
		public ViewModel QueryDialog(DiagramViewModel contextViewModel)
		{
			UseCaseDiagramWindowModel diagram = (UseCaseDiagramWindowModel)contextViewModel;
			bool execAsync = false;

			System.Collections.Generic.List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(diagram);

			// elements to query must allow same stereotype
			System.Collections.Generic.List<IDiagramElementNodeBuilder> nodeBuilders = DiagramElementService.GetDiagramElementNodeBuilders(diagram).ToList();

			Filter stereotypesFilter = BuildStereotypeFilter(nodeBuilders);

			Filter typeFilter = BuildTypeFilter(nodeBuilders);

			// don't show this diagram in Insert Elements (works together with server code ElementHasIdNotInList in SelectElementsDialogModel)
			Filter entityIdFilter = BuildEntityIdFilter(diagram);

			// get dialog after having added it to the ApplicationDataService
			SelectElementsDialogModel dlgVM = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, diagram, diagram, new[] { typeFilter, stereotypesFilter, entityIdFilter }, viewModelsToRefresh, execAsync, null);

			// add valid types
			// IPackage is handled outside the operation, to disable root
			dlgVM.AddValidViewModelType(typeof(UseCaseViewModel));
			dlgVM.AddValidViewModelType(typeof(ActorViewModel));
			dlgVM.AddValidViewModelType(typeof(PersonaViewModel));
			dlgVM.AddValidViewModelType(typeof(PersonaScenarioViewModel));
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
			dlgVM.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");

			return dlgVM;
		}

		public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
		{
			UseCaseDiagramWindowModel diagram = (UseCaseDiagramWindowModel)contextViewModel;
			SelectElementsDialogModel dlgVM = (SelectElementsDialogModel)dialogModel;

			System.Collections.Generic.List<ViewModel> nodesToInsert = new System.Collections.Generic.List<ViewModel>();
			try
			{
				// startPos refers to the same object as InsertPosition, so the offsets added in
				// the loop also move InsertPosition.
				SemanticPoint startPos = InsertPosition;
				foreach (ViewModel elementViewModel in dlgVM.SelectedElements)
				{
					// TryBuildNode covers use cases, actors, personas and persona scenarios; any
					// other element, or one TryBuildNode rejects, falls back to the inherited
					// extension builder.
					GraphNodeViewModel newNode = TryBuildNode(diagram, elementViewModel, startPos) ?? BuildNodeByExtension(diagram, elementViewModel, startPos.X, startPos.Y);
					if (newNode != null)
					{
						nodesToInsert.Add(newNode);
						// Each built node shifts the next one 50 units right and down; starting at
						// (200,100), three nodes land at (200,100), (250,150) and (300,200), while
						// a failed element leaves the position unchanged.
						startPos.X += 50d;
						startPos.Y += 50d;
					}
					else
					{
						// An element no builder can handle adds a localized error naming its type,
						// and the loop goes on with the next element.
						string message = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType"
							, elementViewModel.GetType().FullName);
						ErrorProvider.Instance.AddError(new GeneralError(message, ""));
					}
				}

				// With no buildable element, the server operation is not called at all.
				if (nodesToInsert.Count > 0)
				{
					ViewModelService.ViewService.UpdateAllViews(); // force Global Update To update dirty flags in theErrorProvider before executing server code
					// Runs asynchronously when executeAsnyc is true, as it is when called from
					// LeftButtonDown.
					ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagram, nodesToInsert, nodesToInsert, executeAsnyc, null);
				}
			}
			catch
			{
				// Nodes already created in the diagram are removed before the exception is
				// rethrown with its original stack.
				RemoveTemporaryViewModels(diagram, nodesToInsert);
				throw;
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Accepts packages from the Packages collection whose hierarchy contains an element with
		/// one of the listed stereotypes; Param is comma-joined, such as
		/// "UseCase,Actor,Persona,PersonaScenario" followed by each builder's names.
		/// </summary>
		private Filter BuildStereotypeFilter(System.Collections.Generic.IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
		{
			// elements to query must be in package with stereotypes
			var stereotypesFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
			};
			var semanticNames = new System.Collections.Generic.List<string>() { "UseCase", "Actor", "Persona", "PersonaScenario" };
			if (nodeBuilders.Count() > 0)
			{
				foreach (var builder in nodeBuilders)
				{
					semanticNames.AddRange(builder.SemanticStereotypeNames);
				}
			}
			stereotypesFilter.Condition = new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotypeIn",
				Param = string.Join(",", semanticNames),
			};
			return stereotypesFilter;
		}

		/// <summary>
		/// Builds the condition "is an IPackage OR is one of the listed types OR has
		/// InternalBlockDiagram or ActivityDiagram stereotypes in its hierarchy" over every
		/// collection of IElement.
		/// </summary>
		private Filter BuildTypeFilter(System.Collections.Generic.IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
		{
			// elements to query must be instance of following types
			var typeFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
			};
			var combinedCondition = new CombinedCondition();
			var semanticTypeNames = new System.Collections.Generic.List<string>
			{
				"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona",
				"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario",
				"Ixtevo.Objectif.Components.EntityComponent.Entities.IActor",
				"Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
			};
			if (nodeBuilders.Count() > 0)
			{
				foreach (var builder in nodeBuilders)
				{
					semanticTypeNames.AddRange(builder.VisibleSemanticEntityTypeNames);
				}
			}
			// The first sub-condition sets no combination operator; each later one is joined to
			// the one before it with OR.
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
			});
			foreach (var semanticType in semanticTypeNames)
			{
				combinedCondition.AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = semanticType,
					CombinationOperatorToPreviousCondition = Operator.OR,
				});
			}
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotypeIn",
				Param = "InternalBlockDiagram,ActivityDiagram",
				CombinationOperatorToPreviousCondition = Operator.OR,
			});
			typeFilter.Condition = combinedCondition;
			return typeFilter;
		}

		// don't show this diagram in Insert Elements (works together with server code ElementHasIdNotInList in SelectElementsDialogModel)
		private Filter BuildEntityIdFilter(UseCaseDiagramWindowModel diagramViewModel)
		{
			// Negate inverts ElementHasIdIn, so only the element whose id equals this diagram's
			// entity id is excluded.
			return new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = new PredicateCondition
				{
					PredicateType = "ElementHasIdIn",
					Param = diagramViewModel.EntityId.Id,
					Negate = true
				}
			};
		}

		/// <summary>
		/// Returns null when the element type is not one of the four handled here or its
		/// CanBeAddedToDiagram check fails, so the caller can try the extension builder. Persona
		/// and persona scenario nodes are created without such a check.
		/// </summary>
		private static GraphNodeViewModel TryBuildNode(UseCaseDiagramWindowModel diagramViewModel, ViewModel elementViewModel, SemanticPoint position)
		{
			if (elementViewModel is UseCaseViewModel && UseCaseDiagramUseCaseNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "UseCaseNode"))
			{
				// Creates the node inside the diagram's collection, which is why ProcessSelection
				// removes it again on failure. The wrapped use case is bound to the selected
				// element's EntityId and marked query-only.
				UseCaseDiagramUseCaseNodeViewModel useCaseNode = diagramViewModel.CreateItemInUseCaseNodes(true);
				useCaseNode.UseCase = new UseCaseNodeUseCaseViewModel();
				useCaseNode.UseCase.Init(elementViewModel.EntityId, null);
				useCaseNode.UseCase.IsQueryOnly = true;
				useCaseNode.X = position.X;
				useCaseNode.Y = position.Y;
				// Only use case nodes are set expanded here; the other node kinds keep their
				// default.
				useCaseNode.IsExpanded = true;
				return useCaseNode;
			}
			else if (elementViewModel is ActorViewModel && UseCaseDiagramActorNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "ActorNode"))
			{
				UseCaseDiagramActorNodeViewModel actorNode = diagramViewModel.CreateItemInActorNodes(true);
				actorNode.Actor = new ActorNodeActorViewModel();
				actorNode.Actor.Init(elementViewModel.EntityId, null);
				actorNode.Actor.IsQueryOnly = true;
				actorNode.X = position.X;
				actorNode.Y = position.Y;
				return actorNode;
			}
			else if (elementViewModel is PersonaViewModel)
			{
				PersonaNodeViewModel useCasePersonaNode = diagramViewModel.CreateItemInPersonaNodes(true);
				useCasePersonaNode.Persona = new PersonaNodePersonaViewModel();
				useCasePersonaNode.Persona.Init(elementViewModel.EntityId, null);
				useCasePersonaNode.Persona.IsQueryOnly = true;
				useCasePersonaNode.X = position.X;
				useCasePersonaNode.Y = position.Y;
				return useCasePersonaNode;
			}
			else if (elementViewModel is PersonaScenarioViewModel)
			{
				PersonaScenarioNodeViewModel useCasePersonaScenarioNode = diagramViewModel.CreateItemInPersonaScenarioNodes(true);
				useCasePersonaScenarioNode.PersonaScenario = new PersonaScenarioNodePersonaScenarioViewModel();
				useCasePersonaScenarioNode.PersonaScenario.Init(elementViewModel.EntityId, null);
				useCasePersonaScenarioNode.PersonaScenario.IsQueryOnly = true;
				useCasePersonaScenarioNode.X = position.X;
				useCasePersonaScenarioNode.Y = position.Y;
				return useCasePersonaScenarioNode;
			}

			return null;
		}

		#endregion
	}
}
