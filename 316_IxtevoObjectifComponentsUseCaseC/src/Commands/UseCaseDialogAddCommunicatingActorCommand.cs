/*
 * Adds actors chosen in a select-elements dialog to a use case's communicating actors.
 * GetInputViewModel points the browser at the owner entity and SETTING_KEY. GetFilters limits the
 * browser to packages, patterns and actors, screened against the actors already listed.
 * SetupDialog expands the preloaded entity and accepts only ActorViewModel selections.
 * ProcessSelection then creates one communicating actor row per selected actor. The first added
 * actor is saved under SETTING_KEY, the same key the input model names as its preload setting.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands {
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaFilter;
    using System.Collections.Generic;
    using System;
    using System.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    
    
    /// <summary>
    /// Implementation of UseCaseDialog.AddCommunicatingActor command
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(AccessKind.Write)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(1500)]
	[IsSessionContextIndependent]
    public class UseCaseDialogAddCommunicatingActorCommand : SelectFromDialogAndProcessCmd<UseCaseDialogModel, SelectElementsDialogModel> {
		/// <summary>
		/// Shared by GetInputViewModel and SaveSettings, so the key the query model preloads from
		/// is the one the selection is saved under.
		/// </summary>
		public const string SETTING_KEY = "UseCaseDialogAddCommunicatingActorSetting";

		protected override string ModelServiceId {
			get {
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId {
			get {
				return "QueryBrowserForSelectElements";
			}
		}

		/// <summary>
		/// Builds a fresh browser query model. After InitNew it preloads the dialog's owner entity,
		/// asks for that entity's children to be loaded, and names SETTING_KEY as the setting for
		/// the entity to preload.
		/// </summary>
		protected override Ixtevo.RiaFramework.RiaViewModel.ViewModel GetInputViewModel(UseCaseDialogModel contextViewModel) {
			// Only insert there a specialized implementation, if needed
			var inputModel = new QueryBrowserInfoModel();
			inputModel.InitNew();

			inputModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
			inputModel.EntityToPreloadSettingKey = SETTING_KEY;
			inputModel.LoadPreloadedEntityChildren = true;
            return inputModel;
		}

		protected override IEnumerable<Filter> GetFilters(UseCaseDialogModel contextViewModel) {
			// Collects the ids of the actors already listed and joins them with '|'. For ids 12
			// and 7, idsString is "12|7" and parameter is "Actor?12|7". The parameter goes to the
			// negated children predicate of the package and pattern filters, and idsString goes to
			// the negated ElementHasIdIn predicate of the element filter.
			var actorIds = contextViewModel.CommunicatingActors.Select(view => view.ActorId.Id).ToList();             
            var idsString = String.Join("|", actorIds);
            var parameter = $"{"Actor"}?{idsString}";


            // Package filter: the Actor stereotype predicate, combined by AND with the negated
            // ElementChildrenContainsAllIdsIn predicate on parameter.
            var mainFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = new CombinedCondition()
                {
                    SubConditions = 
                    {
                        new PredicateCondition()
                        {
                            PredicateType = "AnyElementInHierarchyHasStereotype",
                            Param = "Actor",
                        },
                        new PredicateCondition()
                        {
                            PredicateType = "ElementChildrenContainsAllIdsIn",
                            Param = parameter,
                            Negate = true,
                            CombinationOperatorToPreviousCondition = Operator.AND,
                        }
                    }
                }
            };

			// Builds the same two predicates for the Pattern context type in
			// GetPatternActorFilter.
			var actorPatternFilter = GetPatternActorFilter(parameter);

            // Element filter: each sub-condition is joined to the one before it by its
            // CombinationOperatorToPreviousCondition. This gives the chain IPackage OR Pattern AND
            // in the owner's pattern hierarchy OR IActor AND not in idsString.
            var actorFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition()
                {
                    SubConditions =
                {
					new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        // Actor folder (until we have stereotype filter in RIA server)
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    },
					new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        // Actor folder (until we have stereotype filter in RIA server)
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                        CombinationOperatorToPreviousCondition = Operator.OR,
                    },
					new PredicateCondition()
                    {
                        PredicateType = "IsElementInPatternHierarchy",
                        Param = contextViewModel.OwnerEntityId.Id,
                        CombinationOperatorToPreviousCondition = Operator.AND,
						Negate = false,
                    },
                    new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        // actor (until we have stereotype filter in RIA server)
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor",
                        CombinationOperatorToPreviousCondition = Operator.OR,
                    },
                    new PredicateCondition()
                    {
                        PredicateType = "ElementHasIdIn",
                        Param = idsString,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    }
                    }

                }
            };
			// All three filters go to the base command in this order: elements, packages,
			// patterns.
			return new Filter[]{ actorFilter, mainFilter, actorPatternFilter };
		}

		protected override void SetupDialog(UseCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel) {
			// Only insert there a specialized implementation, if needed
			if (dialogModel.PreloadedEntityId != null) {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
			}
			// Registers ActorViewModel as an accepted view model type for the selection.
			dialogModel.AddValidViewModelType(typeof(ActorViewModel));
		}

		public override IEnumerable<ViewModel> ProcessSelection(UseCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel) {            
            // An empty selection becomes null, so the method returns before any row is created.
            var selectedViewModel = dialogModel.SelectedElements.Any() ? dialogModel.SelectedElements : null;

            if (selectedViewModel == null)
            {
                return null;
            }

            // OfType skips selections that are not actors. The sequence is lazy, so FirstOrDefault
            // below enumerates it again.
            var actors = selectedViewModel.OfType<ActorViewModel>();

            foreach (var actorViewModel in actors)
            {
                // Creates a new row in CommunicatingActors and fills it from the actor. The id is
                // read directly. The stereotype id and name, the display name and the stereotype
                // hierarchy are read by reflection, by property name, from the actor's runtime
                // type. If that type lacks one of these properties, GetProperty returns null and
                // the call throws.
                var communicatingActorViewModel = contextViewModel.CreateItemInCommunicatingActors(true);
                communicatingActorViewModel.ActorId = actorViewModel.EntityId;                               
                communicatingActorViewModel.SetStereoType((Ixtevo.RiaFramework.RiaViewData.EntityId)actorViewModel.GetType().GetProperty("StereoTypeId").GetValue(actorViewModel),        
                    (string)actorViewModel.GetType().GetProperty("StereoTypeName").GetValue(actorViewModel));
                communicatingActorViewModel.ActorName = (string)actorViewModel.GetType().GetProperty("Name").GetValue(actorViewModel);
                communicatingActorViewModel.StereoTypeHierarchy = (string)actorViewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(actorViewModel);
            }

            // Only the first selected actor is saved. The method returns null on both paths.
            SaveSettings(actors.FirstOrDefault());
            return null;
		    
		}

		private void SaveSettings(ViewModel selectedViewModel) {
			// save in setting
			if (selectedViewModel != null && selectedViewModel.ParentViewModel != null) {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
			}
		}

        /// <summary>
        /// Takes the same "Actor?ids" parameter as the package filter, so patterns are screened by
        /// the same pair of predicates.
        /// </summary>
        private Filter GetPatternActorFilter(string parameterElementChildrenContainsAllIdsIn)
        {
            var actorPatternFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CollectionName = "*",
                Condition = new CombinedCondition()
                {
                    SubConditions =
                    {
                        new PredicateCondition()
                        {
                            PredicateType = "AnyElementInHierarchyHasStereotype",
                            Param = "Actor",
                            CombinationOperatorToPreviousCondition = Operator.OR,
                            Negate = false,
                        },
                        new PredicateCondition()
                        {
                            PredicateType = "ElementChildrenContainsAllIdsIn",
                            Param = parameterElementChildrenContainsAllIdsIn,
                            CombinationOperatorToPreviousCondition = Operator.AND,
                            Negate = true
                        }
                    }
                }
            };

            return actorPatternFilter;
        }

		/// <summary>
		/// Every dialog this command opens comes from the base overload with true as its second
		/// argument.
		/// </summary>
		public override SelectElementsDialogModel QueryDialog(UseCaseDialogModel contextViewModel) {
			return base.QueryDialog(contextViewModel, true);
		}
    }
}
