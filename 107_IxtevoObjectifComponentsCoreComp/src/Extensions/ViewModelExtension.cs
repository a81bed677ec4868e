/*
 * Extension helpers for view models and entity ids that read values by reflection, resolve display
 * names of elements and their contexts, and compose the text shown before deleting elements. Name
 * lookups fall back in a fixed order: a reflected Name property, then a queried
 * SimpleElementViewModel, then a localized type name or a cached stereotype name. Delete messages
 * combine a localized template with up to ten names or references. The multi-element variant first
 * asks the delete service whether the elements have external references. Most readers catch
 * exceptions and return null or false, while the SafeGet readers guard only against a null view
 * model and a missing property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Diagnostics;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public static class ViewModelExtension
    {
        /// <summary>
        /// Together with OperationId, identifies the remote operation that
        /// CheckIfElementsHaveExternalReferences runs through ViewModelService.ExecuteOperation.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService";

		private const string OperationId = "CheckExternalElementReferences";

		/// <summary>
		/// Property read by reflection in TryGetStereoTypeHierarchy and
		/// SafeGetStereoTypeHierarchyPropertyValue; renaming the view model property makes both
		/// quietly return false or null.
		/// </summary>
		private const string StereoTypeHierarchyPropertyName = "StereoTypeHierarchy";

		#region Name
		/// <summary>
		/// Reads a public instance Name property by reflection on the runtime type; a null view
		/// model, a missing property, a non-string value or any exception from the getter all give
		/// null.
		/// </summary>
		public static string TryGetName(this ViewModel viewModel)
		{
			try
			{
				if (viewModel == null)
				{
					return null;
				}

				PropertyInfo nameProp = viewModel.GetType().GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty);
				if (nameProp != null)
				{
					object nameObj = nameProp.GetValue(viewModel);
					if (nameObj is string nameStr)
					{
						return nameStr;
					}
				}
			}
			catch
			{
			}

			return null;
		}
		#endregion Name

		#region StereoTypeHierarchy

		/// <summary>
		/// Tries to retrieve <see cref="StereoTypeHierarchyPropertyName"/> as string.
		/// </summary>
		/// <param name="viewModel">Instance which must has a property with name <see cref="StereoTypeHierarchyPropertyName"/>.</param>
		/// <param name="stereoTypeHierarchy">The retrieved value of <see cref="StereoTypeHierarchyPropertyName"/>.</param>
		/// <returns></returns>
		public static bool TryGetStereoTypeHierarchy(this ViewModel viewModel, out string stereoTypeHierarchy)
		{
			// The out value is cleared first so every early return leaves it null; after a read it
			// can still hold a whitespace-only string even though false is returned.
			stereoTypeHierarchy = null;
			if (viewModel == null)
			{
				return false;
			}

			// Uses the runtime type, so the property only has to exist on the concrete view model
			// class, not on ViewModel itself.
			var property = viewModel.GetType().GetProperty(StereoTypeHierarchyPropertyName);
			if (property == null)
			{
				return false;
			}

			try
			{
				stereoTypeHierarchy = property.GetValue(viewModel) as string;
				return !string.IsNullOrWhiteSpace(stereoTypeHierarchy);
			}
			catch (Exception exc)
			{
				// Debug.Fail raises an assertion only in debug builds; in release builds the
				// method just returns false.
				Debug.Fail("Exception in TryGetStereoTypeHierarchy", exc.Message);
				return false;
			}
		}
		#endregion StereoTypeHierarchy
		#region ElementName

		public static bool TryGetElementName(this ViewModel viewModel, out string elementName)
        {
			// Passes a null id so the view model's own EntityId is used.
			return TryGetElementName(viewModel, null, out elementName);
        }

		public static bool TryGetElementName(this ViewModel contextViewModel, EntityId entityId, out string elementName)
		{
			elementName = null;
			// An explicitly given id takes precedence over the context view model's EntityId.
			return TryGetElementName(entityId ?? contextViewModel.EntityId, out elementName);
		}

		public static bool TryGetElementName(this EntityId contextOrDevianceEntityId, out string elementName)
        {
			elementName = null;
			if (contextOrDevianceEntityId == null)
			{
				return false;
			}

			try
			{
				// Only ids whose super type is the IElement entity are queried; any other entity
				// kind returns false without a service call.
				if (contextOrDevianceEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
                {
					return false;
                }

				// A null result or an empty Name counts as failure, leaving elementName null.
				var element = ViewModelService.QueryViewModel<SimpleElementViewModel>(contextOrDevianceEntityId);
                if (element == null || string.IsNullOrEmpty(element.Name))
                {
					return false;
                }

				elementName = element.Name;
				return true;
			}
			catch (Exception exc)
			{
				Debug.Fail("Exception in TryGetElementName", exc.Message);
				return false;
			}
		}

		public static bool TryGetElementNameAndReferences(this ViewModel viewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
			// Delegates with a null id, so the view model's own EntityId is used.
			return TryGetElementNameAndReferences(viewModel, null, out elementName, out referenceNameWithStereoType);
        }

		public static bool CheckIfElementsHaveExternalReferences(this IList<ViewModel> entitiesToDelete)
        {
			if (entitiesToDelete == null)
            {
				return false;
            }

			// The null-conditional access drops items without an EntityId instead of throwing;
			// only IElement entities are sent to the service.
			var elements = entitiesToDelete.Where(i => i.EntityId?.EntitySuperTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement").ToList();
			if (elements.Count == 0)
            {
				return false;
            }

			try
			{
				var elementToDelete = elements.First();
				// The first element is passed as the operation's context and the whole filtered
				// list as its argument; the result is used only if it is a ResultViewModel.
				var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, elementToDelete, elements, new List<ViewModel>(), false) as ResultViewModel;

				// Anything other than a ResultViewModel with BooleanResult true, including a
				// thrown exception, is reported as no external references.
				return result != null && result.BooleanResult;
			}
			catch (Exception exc)
			{
				Debug.Fail("Exception in CheckIfElementsHaveExternalReferences", exc.Message);
				return false;
			}
		}

		public static bool TryGetElementNameAndReferences(this ViewModel contextViewModel, EntityId entityId, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			elementName = null;
			referenceNameWithStereoType = null;
			try
			{
				// This runs inside the try, so a null contextViewModel without an explicit id ends
				// in the catch and returns false.
				entityId = entityId ?? contextViewModel.EntityId;
				if (entityId == null)
                {
					return false;
                }

				if (entityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
				{
					return false;
				}

				// DeleteEntityInfoViewModel supplies both the element name and its references in
				// one query.
				var entityToDelete = ViewModelService.QueryViewModel<DeleteEntityInfoViewModel>(entityId);
				if (entityToDelete == null)
				{
					return false;
				}

				// Fails only when there is neither a name nor any reference; a blank name with
				// references still returns true.
				if (string.IsNullOrWhiteSpace(entityToDelete.Name) && entityToDelete.References.Count == 0)
				{
					return false;
				}

				elementName = entityToDelete.Name;
				// References are copied into new ElementReferenceInfo objects holding identifier,
				// name and stereotype name.
				referenceNameWithStereoType = new List<ElementReferenceInfo>();
				foreach (var reference in entityToDelete.References)
				{
					var refToAdd = new ElementReferenceInfo
					{
						Identifier = reference.Identifier,
						Name = reference.Name,
						StereoTypeName = reference.StereoTypeName,
					};
                    referenceNameWithStereoType.Add(refToAdd);
				}

				return true;
			}
			catch (Exception exc)
			{
				Debug.Fail("Exception in TryGetElementNameAndReferences", exc.Message);
				return false;
			}
		}

		public static string TryGetElementContextName(this ViewModel viewModel)
		{
			try
			{
				// A null viewModel throws here, and the empty catch turns that into a null result.
				var contextEntityId = viewModel.EntityId;
				if (contextEntityId == null)
                {
					return null;
                }

				if (contextEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
                {
					return null;
                }

				// The context id is compared as a string against the workspace's context id and
				// against ancestor entity ids.
				var id = contextEntityId.ContextId.ToString();
				// First choice: the active workspace's name, when that workspace's context is this
				// element's context.
				if (ApplicationService.ActiveWorkspace != null && ApplicationService.ActiveWorkspace.ContextEntityId != null &&
				ApplicationService.ActiveWorkspace.ContextEntityId.Id == id)
				{
					return ApplicationService.ActiveWorkspace.Name;
				}

				var currentViewModel = viewModel;
				// Second choice: walk up the ParentViewModel chain to a view model whose entity id
				// equals the context id; a blank name there stops the walk and falls through to
				// the query.
				while (currentViewModel != null)
				{
					if (currentViewModel.EntityId != null && currentViewModel.EntityId.Id == id)
					{
						var name = currentViewModel.TryGetName();
						if (string.IsNullOrWhiteSpace(name))
						{
							break;
						}

						return name;
					}

					currentViewModel = currentViewModel.ParentViewModel;
				}

				// Last choice: query the context itself as an Organization or Project entity,
				// chosen by ContextKind; any kind other than Organization is queried as Project.
				var contextElement = new EntityId(contextEntityId.ContextKind == ContextKind.Organization ? "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization" : "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", id, 0L);
				var element = ViewModelService.QueryViewModel<SimpleElementViewModel>(contextElement);
				if (element == null || string.IsNullOrEmpty(element.Name))
				{
					return null;
				}

				return element.Name;
			}
			catch
			{
			}

			return null;
		}
		#endregion ElementName

		#region SingleDeleteMessageContent

		public static string GetMultiElementDeleteMessageContent(this IList<ViewModel> contextElementsToDelete, string messageContentLocalization, string messageConentLocalizationWithReferences)
        {
			// The template is chosen by asking the delete service about external references, then
			// formatted with the item count as {0}; for example three items put 3 into {0}.
			string messageContent = string.Format(contextElementsToDelete.CheckIfElementsHaveExternalReferences() ? LocalizationService.Localize(messageConentLocalizationWithReferences) : LocalizationService.Localize(messageContentLocalization), contextElementsToDelete.Count);

			// Names are appended after a blank line only when at least one of them could be
			// resolved.
			var allNames = GetItemNames(contextElementsToDelete);

			if (!string.IsNullOrEmpty(allNames))
			{
				messageContent += Environment.NewLine;
				messageContent += Environment.NewLine;
				messageContent += allNames;
			}
		
			return messageContent;
		}


		public static string GetSingleElementDeleteMessageContent(this ViewModel contextElementToDelete, string defaultLocalization)
        {
            StringBuilder extendedMessageContent = new StringBuilder();

            // The localized default text always comes first, even when no name or references are
            // found.
            extendedMessageContent.AppendLine(LocalizationService.Localize(defaultLocalization));
			if (contextElementToDelete.TryGetElementNameAndReferences(out string contextElementName, out IList<ElementReferenceInfo> referenceWithStereoType))
			{
				if (!string.IsNullOrWhiteSpace(contextElementName))
				{
					extendedMessageContent.AppendLine();
					extendedMessageContent.AppendLine(contextElementName);
				}

				int referenceCount = referenceWithStereoType != null ? referenceWithStereoType.Count : 0;

				if (referenceCount > 0)
				{
					// Composite format producing "Name" (StereoType); the doubled braces in the
					// interpolated string become the literal placeholders {0} and {1}.
					var malFormattedReferences = $"\"{{0}}\" ({{1}})";
					long displayedCount = 0;
					IList<string> referencesToDelete = new List<string>();

					foreach (var reference in referenceWithStereoType)
					{
						// References with neither a name nor a stereotype are skipped and do not
						// count toward the limit of ten.
						if (string.IsNullOrWhiteSpace(reference.Name) && string.IsNullOrWhiteSpace(reference.StereoTypeName))
						{
							continue;
						}
						// Shows only the stereotype, only the name, or both combined, depending on
						// which of them are present.
						var formattedReference = string.IsNullOrWhiteSpace(reference.Name) ? reference.StereoTypeName : (string.IsNullOrWhiteSpace(reference.StereoTypeName)) ? reference.Name : string.Format(malFormattedReferences, reference.Name, reference.StereoTypeName);
						++displayedCount;
						referencesToDelete.Add(formattedReference);
						// Stops after ten displayable references, so the ten shown are the first
						// ten in source order and are sorted only afterwards.
						if (displayedCount == 10)
						{
							break;
						}
					}

					referencesToDelete = referencesToDelete.OrderBy(r => r).ToList();
					// The ellipsis is added after sorting so it stays last; it needs more than ten
					// references in total and ten actually shown, e.g. 15 references with 12
					// displayable give ten lines plus "[…]".
					if (referenceCount > 10 && displayedCount == 10)
					{
						referencesToDelete.Add("[…]");
					}

					if (referencesToDelete.Count > 0)
					{
						extendedMessageContent.AppendLine();
						// The joined reference lines are embedded in the localization key as its
						// parameter part.
						string referencesMessage = RiaLocalizationService.LocalizeString($"_MESSAGE_|DeleteEntity_SingleElementReferences|{string.Join(Environment.NewLine, referencesToDelete)}");
						// A result starting with "@" is treated as an unresolved key and replaced
						// by fixed English text.
						if (referencesMessage.StartsWith("@"))
						{
							referencesMessage = $"Following elements are referenced:{Environment.NewLine}{Environment.NewLine}";
						}
						extendedMessageContent.AppendLine(referencesMessage);
					}
				}
			}

			return extendedMessageContent.ToString();
        }

		#region Helper
		private static string GetItemName(ViewModel item)
		{
			// Resolution order is reflected Name, then queried element name, then localized entity
			// type, then cached stereotype name; the first two are quoted and the fallbacks are
			// not.
			var name = TryGetName(item);

			if (!string.IsNullOrEmpty(name))
			{
				return QuotedString(name);
			}

			if (TryGetElementName(item, out name) && !string.IsNullOrEmpty(name))
			{
				return QuotedString(name);
			}

			// Without a stereotype id neither fallback is tried, and the item contributes no name.
			if (item.EntityId == null || item.EntityId.StereoTypeId == null)
			{
				return null;
			}

			var localizedEntityTypeFallback = LocalizationService.Localize(item.EntityId.EntityTypeId);
			// An empty localization, or one starting with "@", is treated as untranslated and
			// skipped.
			if (!(string.IsNullOrEmpty(localizedEntityTypeFallback) || localizedEntityTypeFallback.StartsWith("@")))
			{
				return localizedEntityTypeFallback;
			}

			return ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(item.EntityId.StereoTypeId);
		}

		private static string GetItemNames(IList<ViewModel> items, int maxCount = 10)
		{
			// Items whose name cannot be resolved are dropped, and each remaining name gets a
			// bullet prefix.
			var names = items.Select(GetItemName).Where(name => !string.IsNullOrEmpty(name)).Select(PrependDot).ToList();
			// The ellipsis marks either more names than maxCount or items dropped for lack of a
			// name; e.g. 12 named items give 10 lines plus "[…]", and 3 items with one unnamed
			// give 2 lines plus "[…]".
			if (names.Count > maxCount || items.Count > names.Count)
			{
				names = names.Take(maxCount).ToList();
				names.Add("[…]");
			}
			return string.Join(Environment.NewLine, names);
		}

		private static string QuotedString(string name)
		{
			return string.Join(String.Empty, $"\"", name, "\"");
		}

		private static string PrependDot(string name)
		{
			return string.Join(String.Empty, "• ", name);
		}
		#endregion Helper
		#endregion SingleDeleteMessageContent

		#region Extended StereoTypeHierarchy (TIA extraction)
		/// <summary>
		/// Proves whether this stereo type hierarchy contains the given stereo type name.
		/// </summary>
		/// <param name="stereoTypeHierarchy">The hierarchy string. Example <see cref="StereoTypeHierarchyPropertyName"/></param>
		/// <param name="stereoTypeName">The stereo type name to prove.</param>
		/// <returns>Boolean value that prove.</returns>
		/// <exception cref="ArgumentNullException">Throws if <paramref name="stereoTypeName"/> is <c>null</c> or empty.</exception>
		public static bool StereoTypeHierarchyContainsStereoType(this string stereoTypeHierarchy, string stereoTypeName)
		{
			// An empty name is rejected even when the hierarchy is empty, because this check runs
			// first.
			if (string.IsNullOrEmpty(stereoTypeName))
			{
				throw new ArgumentNullException(nameof(stereoTypeName));
			}

			if (string.IsNullOrEmpty(stereoTypeHierarchy))
			{
				return false;
			}

			// Matches whole '|'-separated segments with ordinal, case-sensitive comparison: for
			// "A|B|C", "B" matches, but "b" or "A|B" do not.
			return stereoTypeHierarchy.Split('|').Contains(stereoTypeName);
		}
		#endregion Extended StereoTypeHierarchy (TIA extraction)
		#region SafeValues

		/// <summary>
		/// Safe get the 'Name' property value from any view model.
		/// </summary>
		/// <param name="viewModel">Any instance.</param>
		/// <returns>The value of the Name property or <c>null</c> if the property does not exists or the returned object is not a string.</returns>
		public static string SafeGetNamePropertyValue(this ViewModel viewModel)
		{
			if (viewModel == null)
			{
				return null;
			}

			if (!TryGetPropertyInfo(viewModel, "Name", out var propInfo))
			{
				return null;
			}

			// Unlike TryGetName, exceptions thrown by the getter are not caught; a non-string
			// value gives null through the as cast.
			return propInfo.GetValue(viewModel) as string;
		}

		/// <summary>
		/// Safe gets the 'StereoTypeName' property value from any view model.
		/// </summary>
		/// <param name="viewModel">Any instance.</param>
		/// <returns>The value of the StereoTypeName property or <c>null</c> if the property does not exists or the returned object is not a string.</returns>
		public static string SafeGetStereoTypeNamePropertyValue(this ViewModel viewModel)
		{
			if (viewModel == null)
			{
				return null;
			}

			if (!TryGetPropertyInfo(viewModel, "StereoTypeName", out var propInfo))
			{
				return null;
			}

			return propInfo.GetValue(viewModel) as string;
		}

		/// <summary>
		/// Safe gets the 'StereoTypeHierarchy' property value from any view model.
		/// Example value: "Ixtevo.Objectif.Components.EntityComponent.Entities.StructuredData|Ixtevo.Objectif.Components.EntityComponent.Entities.IElement|Ixtevo.Objectif.Components.EntityComponent.Entities.IModelElement"
		/// </summary>
		/// <param name="viewModel">Any instance.</param>
		/// <returns>The value of the StereoTypeHierarchy property or <c>null</c> if the property does not exists or the returned object is not a string.</returns>
		public static string SafeGetStereoTypeHierarchyPropertyValue(this ViewModel viewModel)
		{
			if (viewModel == null)
			{
				return null;
			}

			if (!TryGetPropertyInfo(viewModel, StereoTypeHierarchyPropertyName, out var propInfo))
			{
				return null;
			}

			return propInfo.GetValue(viewModel) as string;
		}
		#endregion SafeValues
		/// <summary>
		/// Tries to get the property info by name from a remote view model.
		/// Each call uses reflection.
		/// </summary>
		/// <param name="viewModel">Any view model class.</param>
		/// <param name="propertyName">The property name.</param>
		/// <param name="propertyInfo">Inits the found PropertyInfo or <c>null</c> when method returns <c>false</c>.</param>
		/// <returns><c>True</c> when the remote view model contains a property with the specified name. Otherwise <c>false</c>.</returns>
		private static bool TryGetPropertyInfo(this ViewModel viewModel, string propertyName, out PropertyInfo propertyInfo)
		{
			propertyInfo = null;

			if (viewModel == null)
			{
				return false;
			}

			// Uses the runtime type with the default lookup, which finds public properties only.
			propertyInfo = viewModel.GetType().GetProperty(propertyName);
			return propertyInfo != null;
		}

		/// <summary>
		/// QueryViewModel with preselected query browser element;
		/// </summary>
		/// <param name="preselectedEntityId"></param>
		/// <returns></returns>
		public static QueryBrowserInfoModel InitQueryBrowserInfoModel(this EntityId preselectedEntityId)
        {
			var result = new QueryBrowserInfoModel();
			result.PreLoadedEntityId = preselectedEntityId;
			result.InitNew();
			return result;
        }

		/// <summary>
		/// query the generic viewModel with the given context id
		/// </summary>
		/// <typeparam name="TViewModel"></typeparam>
		/// <param name="contextEntityId"></param>
		/// <returns></returns>
		public static TViewModel InitContextViewModel<TViewModel>(this EntityId contextEntityId) where TViewModel : ViewModel, new()
		{
			TViewModel vm = new TViewModel();
			vm.Init(contextEntityId);
			return vm;
		}

		/// <summary>
		/// Creates a new view model of the given type, initialized as a new one, and lets the caller set it up.
		/// </summary>
		public static TViewModel PrepareNew<TViewModel>(Action<TViewModel> setup) where TViewModel : ViewModel, new()
		{
			TViewModel vm = new TViewModel();
			// InitNew runs before setup, so the callback works on an initialized view model; a
			// null setup throws only after the view model has been constructed and initialized.
			vm.InitNew(null);
			setup(vm);
			return vm;
		}
	}
}
