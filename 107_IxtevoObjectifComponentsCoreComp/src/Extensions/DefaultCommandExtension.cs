using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
	/// <summary>
	/// Class handling the DefaultCommand of a given <see cref="ViewModel"/> object.
	/// </summary>
	public static class DefaultCommandExtension
	{
		#region public methods

		/// <summary>
		/// Tries to execute the DefaultCommand of a given <see cref="ViewModel"/> object.
		/// If no DefaultCommand can be determined, no command execution takes place.
		/// </summary>
		/// <param name="contextViewModel"><see cref="ViewModel"/> object, that is the context for the DefaultCommand.</param>
		/// <param name="containerOrSenderViewModel"> <see cref="ViewModel"/> object, that contains the command handling.</param>
		/// <param name="clientKind">The client kind, that executes the default command.</param>
		/// <param name="areRedirectionKeysPressed">The flag indicates, if Ctrl or Alt is pressed</param>
		/// <param name="ignoreShowGenericCommandsAttribute">The flag indicates, if the setting of ShowGenericCommandsAttribute should be ignored.</param>
		/// <param name="withEqualityCheck">The flag indicates, if equality check should be performed.</param>
		/// <param name="isMouseDoubleClick">The flag indicates a mouse double-click; like withEqualityCheck it asks for the equality check.</param>
		/// <returns><value>true</value>, if the command was successfully executed, otherwise <value>false</value>.</returns>
		public static bool ExecuteDefaultCommand(this ViewModel contextViewModel,
												 ViewModel containerOrSenderViewModel,
                                                 ClientKind clientKind = ClientKind.Client,
                                                 bool areRedirectionKeysPressed = false,
												 bool ignoreShowGenericCommandsAttribute = false,
												 bool withEqualityCheck = false,
												 bool isMouseDoubleClick = false)
		{
			// Returns false only for a null context or when no command is found; an exception goes
			// to the error provider and still returns true.
			withEqualityCheck |= isMouseDoubleClick;
			try
			{
				if (contextViewModel == null)
				{
					return false;
				}

				IViewModelCommand command;
				//If this is a review item, the default command should be executed for the attached entityId
				var reviewViewModel = contextViewModel as IPrioritizedCommandExecutionViewModel;
				// An entity id set on the context is tried first, through its default edit form;
				// only if that yields nothing does the context's own default command apply.
				if (reviewViewModel != null && reviewViewModel.PrioritizedEntityId != null)
				{
					//Try and execute a default form for the review entityId
					command = GetDefaultFormCommandForEntityId(contextViewModel, reviewViewModel.PrioritizedEntityId);

					if (command == null)
					{
						//Try and execute a default form on the context viewmodel, this might work regardless of the artifact viewmodel not having a default form
						command = contextViewModel.GetDefaultCommand(clientKind, ignoreShowGenericCommandsAttribute, withEqualityCheck,
						                                             areRedirectionKeysPressed);
					}
				}
				else 
				{
					command = contextViewModel.GetDefaultCommand(clientKind, ignoreShowGenericCommandsAttribute, withEqualityCheck,
					                                             areRedirectionKeysPressed);
				}

				// With no default command at all, the default edit form of the context is the last
				// resort.
				if (command == null)
				{
					command = contextViewModel.GetDefaultFormCommand();
					if (command == null)
					{
						return false;
					}
				}

				// An async command is started without the redirection-key flag; only the
				// synchronous path passes it on.
				if (command is IAsyncViewModelCommand asyncCommand)
				{
					asyncCommand.BeginExecute(contextViewModel, containerOrSenderViewModel);
				}
				else
				{
					command.Execute(contextViewModel, containerOrSenderViewModel, areRedirectionKeysPressed);
				}
			}
			catch (Exception e)
			{
				RiaViewModelService.AddErrorToErrorProvider(e);
			}

			return true;
		}

		private static IViewModelCommand GetDefaultCommandForViewModel(this ViewModel viewModel, ClientKind clientKind, bool ignoreShowGenericCommandsAttribute, bool withEqualityCheck)
		{
			if (viewModel == null || viewModel.ViewModelState == ViewModelState.UnInitialized)
			{
				return null;
			}

			var command = viewModel.GetDefaultCommand(clientKind, ignoreShowGenericCommandsAttribute, withEqualityCheck, false);

			if (command != null && !(command is IGenericViewModelCommand))
			{
				return command;
			}

			return viewModel.GetDefaultFormCommand(command as IGenericViewModelCommand);
		}

		/// <summary>
		/// Default form command for the given view model
		/// </summary>
		/// <param name="viewModel"></param>
		/// <returns>ViewModelCommand</returns>
		public static IViewModelCommand GetDefaultFormCommand(this ViewModel viewModel)
		{
			return viewModel.GetDefaultFormCommand(null);
		}

		public static IViewModelCommand GetDefaultFormCommandForEntityId(this ViewModel viewModel, EntityId entityId)
		{
			return viewModel.GetDefaultFormCommand(entityId, null);
		}

		/// <summary>
		/// Default form command for the given view model
		/// </summary>
		/// <param name="viewModel">ViewModel that triggers the default command</param>
		/// <param name="fallbackDefaultCommamd">Fallback command that was just executed</param>
		/// <returns>ViewModelCommand</returns>
		public static IViewModelCommand GetDefaultFormCommand(this ViewModel viewModel, IGenericViewModelCommand fallbackDefaultCommamd)
		{
			// A null view model, or one in the Undefined state, never has a default form.
			if (viewModel == null || viewModel.ViewModelState == ViewModelState.UnInitialized)
			{
				return null;
			}

			// Compared by full type name as a string; a view model of this type always gets null
			// here.
			if (viewModel.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")
			{
				// If this is a pseudo sysPkg viewModel, there is no default action besides a simple tree expansion.
				return null;
			}

			// The view model's own entity is tried first, then its deviance context entities; the
			// first one that yields a command wins.
			var entityIds = new List<EntityId> { viewModel.EntityId };
			entityIds = entityIds.Concat(viewModel.DevianceCommandContextEntityIds).ToList();

			foreach (var contextEntityId in entityIds)
			{
				string stereoTypeId;
				if (!TryGetStereoTypeId(contextEntityId, out stereoTypeId))
				{
					// The fallback is returned only for the entity it belongs to, compared without
					// version; otherwise the next entity is tried.
					if (fallbackDefaultCommamd != null && fallbackDefaultCommamd.DevianceContextEntityId.EqualsIgnoreVersion(contextEntityId))
					{
						return fallbackDefaultCommamd;
					}
					continue;
				}

				var editFormEntityId = ApplicationService.WorkspaceMenu.GetDefaultEditForm(contextEntityId);

				if (editFormEntityId == null)
				{
					if (fallbackDefaultCommamd != null && fallbackDefaultCommamd.DevianceContextEntityId.EqualsIgnoreVersion(contextEntityId))
					{
						return fallbackDefaultCommamd;
					}
					continue;
				}

				// Only edit-with-form extensions count, and only a DynamicProceedToNextViewCmd
				// result is taken; any other result is passed over.
				IEnumerable<IGenericDynamicEditWithFormCommand> extensions = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions()
				                                                                                                    .OfType<IGenericDynamicEditWithFormCommand>().ToList();

				foreach (var extension in extensions)
				{
					if (extension.GetDefaultCommand(viewModel, contextEntityId, editFormEntityId) is DynamicProceedToNextViewCmd defaultCmd)
					{
						return defaultCmd;
					}
				}

				if (fallbackDefaultCommamd != null && fallbackDefaultCommamd.DevianceContextEntityId.EqualsIgnoreVersion(contextEntityId))
				{
					return fallbackDefaultCommamd;
				}
			}

			return null;
		}

		/// <summary>
		/// Same rules as above for one given entity, except that the view model's state is not
		/// checked.
		/// </summary>
		public static IViewModelCommand GetDefaultFormCommand(this ViewModel viewModel, EntityId contextEntityId, IGenericViewModelCommand fallbackDefaultCommamd)
		{
			if (viewModel == null)
			{
				return null;
			}

			string stereoTypeId;
			if (!TryGetStereoTypeId(contextEntityId, out stereoTypeId))
			{
				if (fallbackDefaultCommamd != null && fallbackDefaultCommamd.DevianceContextEntityId.EqualsIgnoreVersion(contextEntityId))
				{
					return fallbackDefaultCommamd;
				}

				return null;
			}

			var editFormEntityId = ApplicationService.WorkspaceMenu.GetDefaultEditForm(contextEntityId);

			if (editFormEntityId == null)
			{
				if (fallbackDefaultCommamd != null && fallbackDefaultCommamd.DevianceContextEntityId.EqualsIgnoreVersion(contextEntityId))
				{
					return fallbackDefaultCommamd;
				}
				return null;
			}

			IEnumerable<IGenericDynamicEditWithFormCommand> extensions = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions()
			                                                                                                    .OfType<IGenericDynamicEditWithFormCommand>().ToList();

			foreach (var extension in extensions)
			{
				if (extension.GetDefaultCommand(viewModel, contextEntityId, editFormEntityId) is DynamicProceedToNextViewCmd defaultCmd)
				{
					return defaultCmd;
				}
			}

			if (fallbackDefaultCommamd != null && fallbackDefaultCommamd.DevianceContextEntityId.EqualsIgnoreVersion(contextEntityId))
			{
				return fallbackDefaultCommamd;
			}

			return null;
		}

		/// <summary>
		/// Determines if the entityId identified an artifact or artifactrelationship
		/// </summary>
		/// <param name="contextEntityId"></param>
		/// <returns></returns>
		private static bool IsArtifact(EntityId contextEntityId)
		{
			var type = contextEntityId?.EntityTypeId;
			if (type == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"
			    || type == "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Get the stereotypeId for the given entityId, empty in case no stereotype including the entityId is defined
		/// </summary>
		/// <param name="contextEntityId"></param>
		/// <param name="stereoTypeId"></param>
		private static bool TryGetStereoTypeId( EntityId contextEntityId , out string stereoTypeId )
		{
			// A null entity id yields an empty id; a blank or whitespace stereotype counts as
			// none.
			stereoTypeId = contextEntityId == null ? String.Empty : contextEntityId.StereoTypeId;
			return !String.IsNullOrWhiteSpace( stereoTypeId );
		}

		public static bool IsViewModelCommandRedirected(ViewModel contextViewModel, ModifierKeys modifierKeys, out IViewModelCommand redirectionCommand)
		{
			redirectionCommand = null;

			// With the redirection keys held nothing is redirected, and the out command stays
			// null.
			if (modifierKeys.AreRedirectionKeysPressed())
			{
				return false;
			}

			redirectionCommand = contextViewModel.GetDefaultFormCommand();
			return redirectionCommand != null;
		}

		public static bool IsViewModelCommandRedirected(this ViewModel viewModel, EntityId entityId, ModifierKeys modifierKeys, out IViewModelCommand redirectionCommand)
		{
			redirectionCommand = null;

			if (modifierKeys.AreRedirectionKeysPressed())
			{
				return false;
			}

			redirectionCommand = viewModel.GetDefaultFormCommandForEntityId(entityId);
			return redirectionCommand != null;
		}

		/// <summary>
		/// check whether a redirect command exists
		/// </summary>
		/// <param name="viewModel">ViewModel instance that called CreateDerived</param>
		/// <param name="entityId">EntityId of the newly created instance</param>
		/// <param name="stereoTypeName">Stereo type name of the newly created instance</param>
		/// <returns>DynamicProceedToNextViewCmd</returns>
		public static IViewModelCommand GetDefaultCreateWithFormCommand(this ViewModel viewModel, EntityId entityId, string stereoTypeName)
		{
			// Needs a default create form, the stereotype from the cache and its
			// StereoTypeHierarchy string; if any of them is missing the result is null.
			if (viewModel == null)
			{
				return null;
			}

			EntityId editFormEntityId = ApplicationService.WorkspaceMenu.GetDefaultCreateForm(entityId, stereoTypeName);

			if (editFormEntityId == null)
			{
				return null;
			}

			ViewModel stereotype = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(stereoTypeName);

			if (stereotype == null)
			{
				return null;
			}

			// Read by reflection, so only a public property of type string with exactly this name
			// is found.
			var stereoTypeHierarchyProp = stereotype.GetType().GetProperty("StereoTypeHierarchy", typeof(string));
			if (stereoTypeHierarchyProp == null)
			{
				return null;
			}

			string stereoTypeHierarchyValue = stereoTypeHierarchyProp.GetValue(stereotype, null) as string;
			if (stereoTypeHierarchyValue == null)
			{
				return null;
			}

			IEnumerable<IGenericDynamicCreateWithFormCommand> extensions = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions()
																													 .OfType<IGenericDynamicCreateWithFormCommand>().ToList();

			foreach (IGenericDynamicCreateWithFormCommand extension in extensions)
			{
				// An extension applies only if its IsCreateArtifact matches whether the hierarchy
				// ends with "|Artifact". Example: a hierarchy ending in "|Artifact" keeps only the
				// extensions that create artifacts.
				if (extension.IsCreateArtifact != stereoTypeHierarchyValue.EndsWith("|Artifact"))
				{
					continue;
				}

				if (extension.GetDefaultCommand(viewModel, entityId, editFormEntityId) is DynamicProceedToNextViewCmd defaultDetailCommand)
				{
					return defaultDetailCommand;
				}
			}

			return null;
		}

		/// <summary>
		/// Same as the ModifierKeys overload, with the key check already made by the caller.
		/// </summary>
		public static bool IsViewModelCommandRedirected(this ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			redirectionCommand = null;

			if (areModifierKeysPressed)
			{
				return false;
			}

			redirectionCommand = contextViewModel.GetDefaultFormCommand();
			return redirectionCommand != null;
		}

		public static bool IsViewModelCommandRedirected(this ViewModel contextViewModel, EntityId entityId, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			redirectionCommand = null;

			if (areModifierKeysPressed)
			{
				return false;
			}

			redirectionCommand = contextViewModel.GetDefaultFormCommandForEntityId(entityId);
			return redirectionCommand != null;
		}

		/// <summary>
		/// check whether a redirect command exists
		/// <para>checks for custom stereotype and stereotype based DynamicViewModelCommandExtensions</para>
		/// </summary>
		/// <param name="viewModel">ViewModel instance that was created</param>
		/// <param name="entityId">EntityId of the newly created instance</param>
		/// <param name="stereoTypeName">stereotype name</param>
		/// <param name="areModifierKeysPressed">redirect commands are supressed if modifier keys are pressed</param>
		/// <param name="redirectionCommand">redirect commands out</param>
		/// <returns>IsCreateViewModelCommandRedirected</returns>
		public static bool IsCreateViewModelCommandRedirected(this ViewModel viewModel, EntityId entityId, string stereoTypeName, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			redirectionCommand = null;

			if (areModifierKeysPressed)
			{
				return false;
			}

			redirectionCommand = viewModel.GetDefaultCreateWithFormCommand(entityId, stereoTypeName);
			return redirectionCommand != null;
		}

		#endregion
	}
}
