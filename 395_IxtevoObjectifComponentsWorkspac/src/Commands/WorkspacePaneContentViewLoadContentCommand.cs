/*
 * Rebuilds a workspace pane's content view model from the serialization id stored in the pane's
 * settings. TryBuildViewModel tries the entity-backed id format first, then the plain format. In
 * both cases a view model already registered for the pane instance in the active context is
 * reused. Otherwise an entity-backed id is built through the extended-initialization interface or
 * a view model service query, and a plain id becomes a new instance created by reflection. Any
 * exception makes the build fail quietly, and Content is then left as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
	using DataServiceKind = RiaFramework.RiaViewData.DataServiceKind;

	#region Command Attribute

	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(600)]
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class WorkspacePaneContentViewLoadContentCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<WorkspacePaneContentViewModel>
	{
		#region Execute commands

		public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
		{
			// The boolean from Init is ignored; a failed build just leaves Content unchanged.
			this.Init(contextViewModel, contextView);
		}

		public override bool CanExecute(WorkspacePaneContentViewModel contextViewModel)
		{
			return contextViewModel != null
			       && (contextViewModel.Settings) != null;
		}

		#endregion

		public bool Init(WorkspacePaneContentViewModel contextViewModel, object contextView)
		{
			// Settings is checked again because Init is public and can be called without
			// CanExecute.
			if (contextViewModel.Settings != null && this.TryBuildViewModel(contextViewModel.Settings.ContentViewSerializationId, out var view))
			{
				contextViewModel.Content = view;
				return true;
			}

			return false;
		}

		private bool TryBuildViewModel(string serializationId, out ViewModel viewModel)
		{
			try
			{
				string viewModelTypeName = null;
				RiaViewData.EntityId viewModelEntityId = null;
				RiaViewData.EntityId viewModelOwnerEntityId = null;
				RiaViewData.EntityId viewModelNamespaceId = null;
				DataServiceKind viewModelDataServiceKind = default(DataServiceKind);
				// The parsers write these through ref parameters, and C# requires ref arguments to
				// be assigned before the call.
				long viewModelPaneInstanceId = -1;
				XElement viewModelSpecificPart = null;

				if (SerializationId.TryParseEntityBackedViewModelSerializationId(serializationId,
                    ref viewModelTypeName, ref viewModelEntityId, ref viewModelPaneInstanceId, ref viewModelDataServiceKind, ref viewModelOwnerEntityId,
                    ref viewModelNamespaceId, ref viewModelSpecificPart))
				{
					// A pane view model already held for this instance id in the active context is
					// reused instead of building a new one.
					if (TryGetPaneViewModelFromLocalDictionary(viewModelPaneInstanceId, out viewModel))
                        return true;
					// The type is matched by full name among known view model types. An unknown
					// name yields null, IsAssignableFrom returns false for null, and so the query
					// path below is taken.
					Type viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeName);
					if (typeof(IExtendedInitializingView).IsAssignableFrom(viewModelType))
					{
						viewModel = (ViewModel) Activator.CreateInstance(viewModelType);
						viewModel.Init(viewModelEntityId, null, viewModelDataServiceKind, viewModelOwnerEntityId);
						// The interface may return a different instance built from the serialized
						// specific part. A null result falls through to the service query instead
						// of failing.
						viewModel = ((IExtendedInitializingView)viewModel).InitializeViewModel(viewModelSpecificPart);
					    if (viewModel != null)
					        return true;
					}

				    ViewModelRequest viewModelRequest;
				    // Tree and query data services are requested with 0 plus the owner and
				    // namespace ids. Every other kind is requested with 1 and only the type and
				    // entity id.
				    if (viewModelDataServiceKind == DataServiceKind.TreeQueryService || viewModelDataServiceKind == DataServiceKind.QueryDataService)
					{
						viewModelRequest = new ViewModelRequest(viewModelType, viewModelEntityId, 0,
							viewModelOwnerEntityId, viewModelNamespaceId, viewModelDataServiceKind);
					}
					else
					{
						viewModelRequest = new ViewModelRequest(viewModelType, viewModelEntityId, 1);
					}

					IEnumerable<ViewModel> viewModelQueryResult = ViewModelService.QueryViewModels(new[] { viewModelRequest });
					// First throws on an empty result, and the catch turns that into a failed
					// build.
					viewModel = viewModelQueryResult.First();
				}
				else if (SerializationId.TryParseViewModelSerializationId(serializationId, ref viewModelTypeName, ref viewModelPaneInstanceId))
				{
                    if (TryGetPaneViewModelFromLocalDictionary(viewModelPaneInstanceId, out viewModel))
                        return true;
                    // For an unknown type name this is null, and Activator.CreateInstance then
                    // throws into the catch.
                    Type viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeName);
                    viewModel = (ViewModel) Activator.CreateInstance(viewModelType);
                    // A plain id carries only a type name and a pane instance, so the instance is
                    // initialized as new with no entity.
                    viewModel.InitNew(null);
                }
                else
				{
					viewModel = null;
					return false;
				}
			}
			catch (Exception)
			{
				// Any failure in parsing, type lookup, creation or query clears the out value and
				// reports false.
				viewModel = null;
				return false;
			}

			return true;
		}

	    /// <summary>
	    /// Looks the view model up by pane instance id in the active context; a null answer means
	    /// not found.
	    /// </summary>
	    private static bool TryGetPaneViewModelFromLocalDictionary(long instanceId, out ViewModel viewModel)
	    {
	        viewModel = PaneViewModelService.GetPaneViewModelForActiveContext(instanceId);
            return viewModel != null;
	    }
	}

	#endregion
}
