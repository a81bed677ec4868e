/*
 * Holds the workspace menu's state and answers lookups against the caches of the active context.
 * That state is the open projects and organizations, the active one of each, and the active view.
 * Almost every lookup picks the active project, else the active organization, and only while
 * ApplicationService.WorkspaceIsVisible is true; otherwise it behaves as if nothing were open.
 * Stereotype hierarchy comes from each cached stereotype's HierarchicalSuperStereotypeId, a
 * comma-separated path of ids, so ancestors are found by prefix match and direct children by the
 * last two path segments. Obsolete default-form lookups answer from the local cache inside the
 * active context and ask the server workspace service outside it; the create/edit variants
 * delegate to FormCommandsService. Setters raise notifications for dependent names so bound views
 * refresh.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>
	/// ViewModel des Workspace-Menüs mit den geöffneten Projekten und Organisationen.
	/// </summary>
	[ViewModel(typeof(WorkspaceMenuViewData))]
	public class WorkspaceMenuViewModel : ViewModel, IWorkspaceMenu
	{
		/// <summary>
		/// Service id passed to ViewModelService.ExecuteOperation when GetDefaultForm(EntityId) has
		/// to ask the server for a form in a context other than the active one.
		/// </summary>
		private const string WorkspaceServiceId = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService";

		private const string GetDefaultFormIdOperationId = "GetDefaultFormId";

		/// <summary>
		/// View currently active in the workspace; its commands feed ShowBrowserCommands, so it is
		/// changed through the ActiveWorkspaceView setter, which raises both notifications.
		/// </summary>
		private ViewModel _activeWorkspaceView;

		/// <summary>
		/// Active project; in every cache lookup it takes precedence over _activeOrganization, and
		/// it is only consulted while the workspace is visible.
		/// </summary>
		private ProjectViewModel _activeProject;

		private WorkspaceOrganizationViewModel _activeOrganization;

		/// <summary>
		/// Backing list of open projects, kept unique by EntityId by AddOpenProject and exposed
		/// through ActiveProjects, which wraps it in a new read-only collection on every get.
		/// </summary>
		private readonly ViewModelCollection<ProjectViewModel> _activeProjects = new ViewModelCollection<ProjectViewModel>();

		/// <summary>
		/// Backing list of open organizations, kept unique by EntityId by AddOpenOrganization and
		/// exposed read-only through ActiveOrganizations.
		/// </summary>
		private readonly ViewModelCollection<WorkspaceOrganizationViewModel> _activeOrganizations = new ViewModelCollection<WorkspaceOrganizationViewModel>();

		/// <summary>
		/// Explicit loading flag; the IsLoadingProjectOrOrganization getter combines it with
		/// _isLoadingProjectOrOrganizationPaneContent.
		/// </summary>
		private bool _isLoadingProjectOrOrganization;

		private bool _isLoadingProjectOrOrganizationPaneContent;

		/// <summary>
		/// Projekte, die aktuell geöffnet sind
		/// </summary>
		public ReadOnlyObservableCollection<ProjectViewModel> ActiveProjects => new ReadOnlyObservableCollection<ProjectViewModel>(_activeProjects);

		/// <summary>
		/// Organisationen, die aktuell geöffnet sind.
		/// </summary>
		public ReadOnlyObservableCollection<WorkspaceOrganizationViewModel> ActiveOrganizations => new ReadOnlyObservableCollection<WorkspaceOrganizationViewModel>(_activeOrganizations);

		/// <summary>
		/// Adds the organization to the open organizations, unless it is already open.
		/// </summary>
		/// <param name="organization">The organization to add.</param>
		public void AddOpenOrganization(WorkspaceOrganizationViewModel organization)
		{
			// Duplicates are detected by EntityId, not by reference, so a second view model for an
			// organization already open is ignored and keeps its own parent. On an empty list All
			// returns true and the organization is added.
			if (ActiveOrganizations.All((WorkspaceOrganizationViewModel cur) => cur.EntityId != organization.EntityId))
			{
				_activeOrganizations.Add(organization);
				// Only a newly added organization is attached to this menu, and only if its parent
				// is not already this menu.
				if (organization.ParentViewModel != this)
				{
					organization.SetParentViewModel(this);
				}
			}
		}

		/// <summary>
		/// Adds the project to the open projects, unless it is already open.
		/// </summary>
		/// <param name="project">The project to add.</param>
		public void AddOpenProject(ProjectViewModel project)
		{
			// Same rule as for organizations: a project whose EntityId is already listed is not
			// added again, and only a newly added project is re-parented here.
			if (ActiveProjects.All((ProjectViewModel cur) => cur.EntityId != project.EntityId))
			{
				_activeProjects.Add(project);
				if (project.ParentViewModel != this)
				{
					project.SetParentViewModel(this);
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// No value of the view data is read; the cast only insists that a
			// WorkspaceMenuViewData was passed and throws InvalidCastException for any other
			// non-null ViewData type.
			_ = (WorkspaceMenuViewData)viewData;
			// ShowBrowserCommands is computed on each read, so announcing it makes bindings fetch
			// the commands again after new view data arrives.
			FirePropertyChanged("ShowBrowserCommands");
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this menu's own entity is observed; with no EntityId the sequence is empty and
			// no entity changes are tracked.
			if (base.EntityId != null)
			{
				yield return base.EntityId;
			}
		}

		/// <summary>
		/// Not cached: each read builds a new list, which is why the ActiveWorkspaceView setter and
		/// CopyFromViewData raise a change for this name.
		/// </summary>
		public IEnumerable<IViewModelCommand> ShowBrowserCommands => GetShowBrowserCommands();

		/// <summary>
		/// Static, so it reads the application-wide workspace menu from ApplicationService rather
		/// than this instance. It keeps those commands of that menu's active view whose runtime
		/// class itself carries WorkspaceMenuCommandAttribute. With no active view the result is an
		/// empty list, never null.
		/// </summary>
		private static IEnumerable<IViewModelCommand> GetShowBrowserCommands()
		{
			IList<IViewModelCommand> list = new List<IViewModelCommand>();
			WorkspaceMenuViewModel workspaceMenuViewModel = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();
			if (workspaceMenuViewModel.ActiveWorkspaceView != null)
			{
				// CommandService returns the view's commands keyed by name; only the values are
				// examined and the keys are dropped.
				foreach (KeyValuePair<string, IViewModelCommand> viewModelCommand in CommandService.GetViewModelCommands(workspaceMenuViewModel.ActiveWorkspaceView))
				{
					// inherit is false, so the attribute must be declared on the command's
					// concrete class; an attribute on a base class does not qualify the command.
					if (viewModelCommand.Value.GetType().GetCustomAttributes(typeof(WorkspaceMenuCommandAttribute), inherit: false).FirstOrDefault() != null)
					{
						list.Add(viewModelCommand.Value);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Aktive View im Workspace
		/// </summary>
		public ViewModel ActiveWorkspaceView
		{
			get
			{
				return _activeWorkspaceView;
			}
			set
			{
				// Reference comparison; assigning the same view again raises no notifications.
				if (_activeWorkspaceView != value)
				{
					_activeWorkspaceView = value;
					FirePropertyChanged("ActiveWorkspaceView");
					// The browser commands are the active view's.
					FirePropertyChanged("ShowBrowserCommands");
				}
			}
		}

		/// <summary>
		/// Aktives Projekt im Workspace.
		/// </summary>
		public ProjectViewModel ActiveProject
		{
			get
			{
				return _activeProject;
			}
			set
			{
				// On a real change, bindings to ApplicationTitle and Commands are refreshed
				// together with ActiveProject itself.
				if (_activeProject != value)
				{
					_activeProject = value;
					FirePropertyChanged("ActiveProject");
					FirePropertyChanged("ApplicationTitle");
					FirePropertyChanged("Commands");
				}
			}
		}

		/// <summary>
		/// Passes a null property name, which under the INotifyPropertyChanged convention tells
		/// listeners that every property may have changed, so bindings re-read all values.
		/// </summary>
		public void UpdateAllPropertyValues()
		{
			FirePropertyChanged(null);
		}

		/// <summary>
		/// Aktive Organisation im Workspace
		/// </summary>
		public WorkspaceOrganizationViewModel ActiveOrganization
		{
			get
			{
				return _activeOrganization;
			}
			set
			{
				// Raises the same set of names as the ActiveProject setter: the organization
				// itself, ApplicationTitle and Commands.
				if (_activeOrganization != value)
				{
					_activeOrganization = value;
					FirePropertyChanged("ActiveOrganization");
					FirePropertyChanged("ApplicationTitle");
					FirePropertyChanged("Commands");
				}
			}
		}

		/// <summary>
		/// The entry to remove is found by EntityId, so the argument may be any ViewModel, even a
		/// different instance, for the same entity. When no entry matches nothing happens. The
		/// parent link is cleared only while it still points at this menu, so an organization
		/// already moved to another parent keeps that parent.
		/// </summary>
		public void RemoveActiveOrganization(ViewModel organization)
		{
			WorkspaceOrganizationViewModel workspaceOrganizationViewModel = ActiveOrganizations.FirstOrDefault((WorkspaceOrganizationViewModel cur) => cur.EntityId == organization.EntityId);
			if (workspaceOrganizationViewModel != null)
			{
				_activeOrganizations.Remove(workspaceOrganizationViewModel);
				if (workspaceOrganizationViewModel.ParentViewModel == this)
				{
					workspaceOrganizationViewModel.SetParentViewModel(null);
				}
			}
		}

		/// <summary>
		/// Mirror of RemoveActiveOrganization for projects: projec is matched by EntityId, and the
		/// parent link is cleared only if it still points here.
		/// </summary>
		public void RemoveActiveProject(ViewModel projec)
		{
			ProjectViewModel projectViewModel = ActiveProjects.FirstOrDefault((ProjectViewModel cur) => cur.EntityId == projec.EntityId);
			if (projectViewModel != null)
			{
				_activeProjects.Remove(projectViewModel);
				if (projectViewModel.ParentViewModel == this)
				{
					projectViewModel.SetParentViewModel(null);
				}
			}
		}

		/// <summary>
		/// Das angegebene Projekt wird geladen
		/// </summary>
		public bool IsLoadingProjectOrOrganization
		{
			get
			{
				// True while either flag is set. Example: explicit flag false and pane-content
				// flag true reads true; both false reads false.
				if (!_isLoadingProjectOrOrganization)
				{
					return IsLoadingProjectOrOrganizationPaneContent;
				}
				return true;
			}
			set
			{
				// Only the explicit flag is compared and stored, so setting it to false still
				// reads true while the pane-content flag is set.
				if (_isLoadingProjectOrOrganization != value)
				{
					_isLoadingProjectOrOrganization = value;
					FirePropertyChanged("IsLoadingProjectOrOrganization");
				}
			}
		}

		/// <summary>
		/// 
		///                         Das angegebene Projekt wird geladen
		///                     
		/// </summary>
		public bool IsLoadingProjectOrOrganizationPaneContent
		{
			get
			{
				return _isLoadingProjectOrOrganizationPaneContent;
			}
			set
			{
				// IsLoadingProjectOrOrganization also reads this flag, so both names are raised
				// when it changes.
				if (_isLoadingProjectOrOrganizationPaneContent != value)
				{
					_isLoadingProjectOrOrganizationPaneContent = value;
					FirePropertyChanged("IsLoadingProjectOrOrganizationPaneContent");
					FirePropertyChanged("IsLoadingProjectOrOrganization");
				}
			}
		}

		/// <summary>
		/// Liefert die ID des Standardformulars
		/// </summary>
		/// <param name="entityOrDevianceEntityId">Die ID des Elements oder der Abweichung, für das bzw. die das Formular bestimmt werden soll.</param> 
		/// <returns>Die Id des Standardformulars.</returns>
		[Obsolete]
		public EntityId GetDefaultForm(EntityId entityOrDevianceEntityId)
		{
			// A null id yields null without touching the service or the caches.
			if (entityOrDevianceEntityId == null)
			{
				return null;
			}
			try
			{
				// A context that is neither the active project nor the active organization cannot
				// be answered from the local cache, so the server's GetDefaultFormId operation is
				// called. The returned element's EntityId is the form id; any result that is not
				// an ElementViewModel gives null.
				if (IsDifferentContext(entityOrDevianceEntityId.ContextId))
				{
					ElementViewModel elementViewModel = new ElementViewModel();
					// The element is initialised on an IElement id whose id text and ContextId are
					// both taken from the given id's ContextId, and it receives the given id's
					// stereotype.
					elementViewModel.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", entityOrDevianceEntityId.ContextId.ToString(), 0L, string.Empty, string.Empty, entityOrDevianceEntityId.ContextId));
					elementViewModel.StereoTypeId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", entityOrDevianceEntityId.StereoTypeId, 0L);
					return (ViewModelService.ExecuteOperation(WorkspaceServiceId, "GetDefaultFormId", elementViewModel, elementViewModel, new List<ViewModel>()) as ElementViewModel)?.EntityId;
				}
				// Inside the active context the lookup is local: the project's stereotype cache
				// wins, and the organization's is used only when no project is active.
				ProjectViewModel activeContextProject = GetActiveContextProject();
				if (activeContextProject != null)
				{
					return GetDefaultForm(activeContextProject.StereoTypeCache, entityOrDevianceEntityId);
				}
				WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
				if (activeContextOrganization != null)
				{
					return GetDefaultForm(activeContextOrganization.StereoTypeCache, entityOrDevianceEntityId);
				}
			}
			catch (Exception exception)
			{
				// Any failure, local or remote, is logged and turned into a null result instead of
				// being propagated.
				ErrorProvider.Instance.LogError(exception.Message, exception);
			}
			return null;
		}

		/// <summary>
		/// Follows the context rules of GetDefaultForm(EntityId), except that a foreign context
		/// returns null without a server call. Both out values are reset to null first, so every
		/// early return leaves them null; they are only filled from the local cache.
		/// </summary>
		[Obsolete]
		public EntityId GetDefaultFormInContext(string stereoTypeName, long contextId, out string defaultFormName, out EntityId formContextStereoTypeId)
		{
			defaultFormName = null;
			formContextStereoTypeId = null;
			// A blank stereotype name or a context id of zero is rejected before any lookup.
			if (string.IsNullOrWhiteSpace(stereoTypeName) || contextId == 0L)
			{
				return null;
			}
			try
			{
				if (IsDifferentContext(contextId))
				{
					return null;
				}
				ProjectViewModel activeContextProject = GetActiveContextProject();
				if (activeContextProject != null)
				{
					return GetDefaultForm(activeContextProject.StereoTypeCache, stereoTypeName, out defaultFormName, out formContextStereoTypeId);
				}
				WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
				if (activeContextOrganization != null)
				{
					return GetDefaultForm(activeContextOrganization.StereoTypeCache, stereoTypeName, out defaultFormName, out formContextStereoTypeId);
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.LogError(exception.Message, exception);
			}
			return null;
		}

		/// <summary>
		/// Liefert die ID des Standardformulars
		/// </summary>
		/// <param name="contextEntityId">Die ID des Kontextes, für den das Standardformular bestimmt werden soll.</param> 
		/// <param name="stereoTypeName">Der Name des Stereotype, für den das Formular bestimmt werden soll.</param> 
		/// <returns>Die Id des Standardformulars.</returns>
		[Obsolete]
		public EntityId GetDefaultForm(EntityId contextEntityId, string stereoTypeName)
		{
			// Needs both a non-blank stereotype name and a context id; otherwise null.
			if (string.IsNullOrWhiteSpace(stereoTypeName) || contextEntityId == null)
			{
				return null;
			}
			try
			{
				// For a foreign context the name is sent to the server through QueryDefaultForm;
				// inside the active context the local cache is searched by name.
				if (IsDifferentContext(contextEntityId.ContextId))
				{
					return QueryDefaultForm(contextEntityId.ContextId, stereoTypeName);
				}
				ProjectViewModel activeContextProject = GetActiveContextProject();
				if (activeContextProject != null)
				{
					return GetDefaultForm(activeContextProject.StereoTypeCache, stereoTypeName);
				}
				WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
				if (activeContextOrganization != null)
				{
					return GetDefaultForm(activeContextOrganization.StereoTypeCache, stereoTypeName);
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.LogError(exception.Message, exception);
			}
			return null;
		}

		/// <summary>
		/// Compares the context id's decimal text with the Id of the active project and of the
		/// active organization; it counts as different only if it matches neither. While the
		/// workspace is hidden both are null, so every id is different then. Example: contextId 42
		/// with an active project of Id "42" gives false; with only an organization of Id "7" open
		/// it gives true.
		/// </summary>
		public bool IsDifferentContext(long contextId)
		{
			ProjectViewModel activeContextProject = GetActiveContextProject();
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if ((activeContextProject == null || !(contextId.ToString() == activeContextProject.Id)) && (activeContextOrganization == null || !(contextId.ToString() == activeContextOrganization.Id)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds the arguments for the server's GetDefaultFormId operation: an element initialised
		/// on an IElement id built from contextId, plus a new stereotype view model that carries
		/// only the given name. The element is also passed as the operation's subject, and the
		/// returned element's EntityId is the form id, or null when no ElementViewModel comes back.
		/// </summary>
		private EntityId QueryDefaultForm(long contextId, string stereoTypeName)
		{
			ElementViewModel elementViewModel = new ElementViewModel();
			elementViewModel.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", contextId.ToString(), 0L, string.Empty, string.Empty, contextId));
			StereoTypeViewModel stereoTypeViewModel = new StereoTypeViewModel();
			stereoTypeViewModel.InitNew();
			stereoTypeViewModel.SetStereotypeName(stereoTypeName);
			List<ViewModel> list = new List<ViewModel>();
			list.Add(elementViewModel);
			list.Add(stereoTypeViewModel);
			return (ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService", "GetDefaultFormId", elementViewModel, list, new List<ViewModel>()) as ElementViewModel)?.EntityId;
		}

		/// <summary>
		/// Default query form for an entity or deviance. Foreign contexts ask the server's
		/// GetDefaultQueryFormId operation with a context view model built by
		/// ViewModelExtension.InitContextViewModel; the active context is searched locally. Null
		/// input gives null, and exceptions are logged and give null.
		/// </summary>
		public EntityId GetDefaultQueryForm(EntityId entityOrDevianceEntityId)
		{
			if (entityOrDevianceEntityId == null)
			{
				return null;
			}
			try
			{
				if (IsDifferentContext(entityOrDevianceEntityId.ContextId))
				{
					ElementViewModel contextViewModel = ViewModelExtension.InitContextViewModel<ElementViewModel>(entityOrDevianceEntityId);
					return (ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService", "GetDefaultQueryFormId", contextViewModel, contextViewModel, new List<ViewModel>()) as ElementViewModel)?.EntityId;
				}
				ProjectViewModel activeContextProject = GetActiveContextProject();
				if (activeContextProject != null)
				{
					return GetDefaultQueryForm(activeContextProject.StereoTypeCache, entityOrDevianceEntityId);
				}
				WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
				if (activeContextOrganization != null)
				{
					return GetDefaultQueryForm(activeContextOrganization.StereoTypeCache, entityOrDevianceEntityId);
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.LogError(exception.Message, exception);
			}
			return null;
		}

		/// <summary>
		/// Liefert den StereotypeNamen aus Stereotype aus Cache.
		/// </summary>
		/// <param name="stereotypeId">Das zugehörige Stereotype.</param>
		/// <returns>FullName des zugehörigem Stereotype.</returns>
		public string GetStereotypeNameFromCache(string stereotypeId)
		{
			// Looks the stereotype up by id in the active context's cache; a missing stereotype or
			// no open context yields null.
			CachedStereoTypeViewModel cachedStereoTypeViewModel = SafeGetStereoTypeFromCache(stereotypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return null;
			}
			return cachedStereoTypeViewModel.Name;
		}

		/// <summary>
		/// Liefert die Hierarchie des Stereotype aus dem Cache.
		/// </summary>
		/// <param name="stereotypeId">Das zugehörige Stereotype.</param>
		/// <returns>Die Hierarchie des zugehörigen Stereotype.</returns>
		public string GetStereoTypeHierarchyFromCache(string stereotypeId)
		{
			// Returns the stored StereoTypeHierarchy text of the stereotype found by id, or null
			// when it is not cached.
			CachedStereoTypeViewModel cachedStereoTypeViewModel = SafeGetStereoTypeFromCache(stereotypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return null;
			}
			return cachedStereoTypeViewModel.StereoTypeHierarchy;
		}

		/// <inheritdoc />
		public string GetStereoTypeHierarchyByNameFromCache(string stereotypeName)
		{
			// Resolved by name through GetStereotypeByNameFromCache; the type pattern also turns a
			// null result into null.
			if (!(GetStereotypeByNameFromCache(stereotypeName) is CachedStereoTypeViewModel cachedStereoTypeViewModel))
			{
				return null;
			}
			return cachedStereoTypeViewModel.StereoTypeHierarchy;
		}

		/// <summary>
		/// Liefert die Hierarchie des Stereotypes passend zum objectIfType aus dem Cache.
		/// </summary>
		/// <param name="entityTypeFullName">Fullname der Entität.</param>
		/// <returns>Die gefundene Hierarchie.</returns>
		public string GetStereoTypeHierarchyByObjectifTypeFromCache(string entityTypeFullName)
		{
			// Uses the first cached stereotype whose ObjectiFType equals the given full name
			// exactly.
			if (!(GetStereotypeByObjectifTypeFromCache(entityTypeFullName) is CachedStereoTypeViewModel cachedStereoTypeViewModel))
			{
				return null;
			}
			return cachedStereoTypeViewModel.StereoTypeHierarchy;
		}

		/// <summary>
		/// Liefert die hierarchische Id des Stereotype aus dem Cache.
		/// </summary>
		/// <param name="stereotypeId">Das zugehörige Stereotype.</param>
		/// <returns>Die hierarchische Id des zugehörigen Stereotype.</returns>
		public string GetStereoTypeHierarchicalIdFormCache(string stereotypeId)
		{
			// Returns the path string that the hierarchy checks in this class compare by prefix,
			// or null when the stereotype is not cached.
			CachedStereoTypeViewModel cachedStereoTypeViewModel = SafeGetStereoTypeFromCache(stereotypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return null;
			}
			return cachedStereoTypeViewModel.HierarchicalSuperStereotypeId;
		}

		/// <inheritdoc />
		public string GetStereoTypeHierarchicalIdByNameFromCache(string stereotypeName)
		{
			if (!(GetStereotypeByNameFromCache(stereotypeName) is CachedStereoTypeViewModel cachedStereoTypeViewModel))
			{
				return null;
			}
			return cachedStereoTypeViewModel.HierarchicalSuperStereotypeId;
		}

		/// <summary>
		/// Liefert den fachlichen Kind Typ des Stereotype.
		/// </summary>
		/// <param name="stereotypeId">Das zugehörige Stereotype.</param>
		/// <returns>Das fachliche Element.</returns>
		public string GetStereoTypeObjectifTypeFromCache(string stereotypeId)
		{
			// Walks up the super stereotypes until one has a non-empty ObjectiFType. Example: C
			// without a type under B without a type under A with type T returns T after two
			// recursive calls. The walk yields null when it reaches a stereotype with no
			// SuperStereoTypeId or a super id that is not cached.
			CachedStereoTypeViewModel cachedStereoTypeViewModel = SafeGetStereoTypeFromCache(stereotypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return null;
			}
			if (!string.IsNullOrEmpty(cachedStereoTypeViewModel.ObjectiFType))
			{
				return cachedStereoTypeViewModel.ObjectiFType;
			}
			if (cachedStereoTypeViewModel.SuperStereoTypeId != null)
			{
				return GetStereoTypeObjectifTypeFromCache(cachedStereoTypeViewModel.SuperStereoTypeId.Id);
			}
			return null;
		}

		/// <summary>
		/// Liefert den AccessKind des Stereotypes aus dem Cache.
		/// </summary>
		/// <param name="stereotypeId">Das zugehörige Stereotype.</param>
		/// <returns>Der AccessKind des zugehörigen Stereotype.</returns>
		public AccessKind GetStereoTypeAccessKindFromCache(string stereotypeId)
		{
			// An uncached stereotype reports AccessKind.None, which the create-access checks below
			// count as having no access information.
			CachedStereoTypeViewModel cachedStereoTypeViewModel = SafeGetStereoTypeFromCache(stereotypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return AccessKind.None;
			}
			return cachedStereoTypeViewModel.StereoTypeAccessKind;
		}

		/// <summary>
		/// Shared id lookup for the getters above: searches the active project's cache, else the
		/// active organization's, skipping entries without EntityId. Null when nothing is open or
		/// no entry matches.
		/// </summary>
		private CachedStereoTypeViewModel SafeGetStereoTypeFromCache(string stereotypeId)
		{
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return activeContextProject.StereoTypeCache.FirstOrDefault((CachedStereoTypeViewModel st) => st.EntityId != null && st.EntityId.Id == stereotypeId);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return activeContextOrganization.StereoTypeCache.FirstOrDefault((CachedStereoTypeViewModel st) => st.EntityId != null && st.EntityId.Id == stereotypeId);
			}
			return null;
		}

		/// <summary>
		/// Liefert ob, das StereoType oder ein Sub StereoTyp der Hierarchie von <paramref name="entityTypeFullName"/>
		/// erstellt werden kann.
		/// </summary>
		/// <param name="entityTypeFullName">Fullname der Entität, deren Stereotype verwendet wird, wenn keine Stereotype-Id angegeben ist.</param>
		/// <param name="stereoTypeId">Das zugehörige Stereotype.</param>
		/// <returns><code>true</code>, wenn ein Element erstellt werden kann, ansonsten <code>false</code>.</returns>
		public bool HasAccessToCreateElementOfTypeOrSubStereoType(string entityTypeFullName, string stereoTypeId)
		{
			// Without a stereotype id, the stereotype registered for the entity type is used; if
			// the cache holds none, creation is allowed.
			if (string.IsNullOrEmpty(stereoTypeId))
			{
				ViewModel stereotypeByObjectifTypeFromCache = GetStereotypeByObjectifTypeFromCache(entityTypeFullName);
				if (stereotypeByObjectifTypeFromCache == null)
				{
					return true;
				}
				stereoTypeId = stereotypeByObjectifTypeFromCache.EntityId.Id;
			}
			// Ids of every descendant at any depth, collected through the recursive
			// GetAllSubStereoTypesFromCache.
			IEnumerable<string> stereoTypeIds = from st in GetAllSubStereoTypesFromCache(stereoTypeId)
				select st.EntityId.Id;
			// The access kinds of the stereotype and all its descendants decide together: creation
			// is allowed if any carries the Create flag, or if every one is None, which includes
			// stereotypes missing from the cache. Example: [None, Read] gives false, [None, None]
			// gives true, [Read, Create] gives true.
			List<AccessKind> source = (from access in new string[1] { stereoTypeId }.Concat(stereoTypeIds)
				select GetStereoTypeAccessKindFromCache(access)).ToList();
			if (!source.Any((AccessKind access) => access.HasFlag(AccessKind.Create)))
			{
				return source.All((AccessKind access) => access == AccessKind.None);
			}
			return true;
		}

		/// <summary>
		/// Ermittelt für den übergebenen Stereotype aus dem Cache, ob ein Element aktuell erstellt werden kann.
		/// <para><b>HINWEIS: Die Methode berücksichtigt keine Subtypen.</b></para>
		/// </summary>
		/// <param name="stereoTypeId">Das zugehörige Stereotype.</param>
		/// <returns><code>true</code>, wenn für den Stereotype Zugriffe zum Erstellen eines Elements erlaubt sind, ansonsten <code>false</code>.</returns>
		public bool HasAccessToCreateElementWithStereoTypeId(string stereoTypeId)
		{
			// Checks only the given stereotype. A blank id or an uncached stereotype gives false,
			// whereas HasAccessToCreateElementOfTypeOrSubStereoType allows creation when no
			// stereotype is found.
			if (string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return false;
			}
			ViewModel stereotypeByIdFromCache = GetStereotypeByIdFromCache(stereoTypeId);
			if (stereotypeByIdFromCache == null || stereotypeByIdFromCache.EntityId == null)
			{
				return false;
			}
			// The Create flag, or a kind of exactly None, allows creation; any other kind without
			// Create denies it.
			AccessKind stereoTypeAccessKindFromCache = GetStereoTypeAccessKindFromCache(stereoTypeId);
			if (!stereoTypeAccessKindFromCache.HasFlag(AccessKind.Create))
			{
				return stereoTypeAccessKindFromCache == AccessKind.None;
			}
			return true;
		}

		/// <summary>
		/// Ermittelt für den übergebenen Context-Stereotype aus dem Cache, ob ein Element aktuell erstellt werden kann.
		/// <para><b>HINWEIS: Die Methode berücksichtigt im Gegensatz zu <see cref="M:Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceMenuViewModel.HasAccessToCreateElementWithStereoTypeId(System.String)" /> auch Subtypen,
		/// da davon ausgegangen wird, dass vom angegebenen Context-Stereotype aus zulässige Subtypen erstellt werden.</b></para>
		/// </summary>
		/// <param name="stereoTypeName">Der auszuwertende Context-Stereotype.</param>
		/// <returns><code>true</code>, wenn für den Stereotype Zugriffe zum Erstellen eines Elements erlaubt sind, ansonsten <code>false</code>.</returns>
		public bool HasAccessToCreateElementOfContextStereoType(string stereoTypeName)
		{
			if (string.IsNullOrWhiteSpace(stereoTypeName))
			{
				return false;
			}
			// The stereotype is resolved by name; a blank or unknown name gives false. Its id then
			// goes through the same any-Create-or-all-None rule over itself and all descendants as
			// HasAccessToCreateElementOfTypeOrSubStereoType.
			ViewModel stereotypeByNameFromCache = GetStereotypeByNameFromCache(stereoTypeName);
			if (stereotypeByNameFromCache == null || stereotypeByNameFromCache.EntityId == null)
			{
				return false;
			}
			string id = stereotypeByNameFromCache.EntityId.Id;
			IEnumerable<string> stereoTypeIds = from st in GetAllSubStereoTypesFromCache(id)
				select st.EntityId.Id;
			IEnumerable<AccessKind> source = (from access in new string[1] { id }.Concat(stereoTypeIds)
				select GetStereoTypeAccessKindFromCache(access)).ToList();
			if (!source.Any((AccessKind access) => access.HasFlag(AccessKind.Create)))
			{
				return source.All((AccessKind access) => access == AccessKind.None);
			}
			return true;
		}

		/// <summary>
		/// Icons are taken from StereoTypeCacheHelper by hierarchy text; a blank hierarchy gives
		/// null without a lookup.
		/// </summary>
		public byte[] GetDefaultIcon(string stereoTypeHierarchy)
		{
			if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
			{
				return null;
			}
			return StereoTypeCacheHelper.GetCachedStereoTypeIcon(stereoTypeHierarchy);
		}

		/// <summary>
		/// Overload for callers that need neither the form name nor the stereotype that supplied
		/// the form.
		/// </summary>
		[Obsolete]
		private EntityId GetDefaultForm(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereoTypeName)
		{
			return GetDefaultForm(cachedStereoTypes, stereoTypeName, out var _, out var _);
		}

		[Obsolete]
		private EntityId GetDefaultForm(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereoTypeName, out string defaultFormName, out EntityId formContextStereoTypeId)
		{
			defaultFormName = null;
			formContextStereoTypeId = null;
			// Matched by Name; an unknown name leaves both out values null and returns null.
			CachedStereoTypeViewModel cachedStereoTypeViewModel = cachedStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => st.Name == stereoTypeName);
			if (cachedStereoTypeViewModel == null)
			{
				return null;
			}
			// Candidates are the stereotype and its ancestors, whose paths are prefixes of its
			// own; sorted by path and reversed, the nearest comes first. Example: for C with path
			// "A,B,C," the order is C, B, A, so if only B and A define a default form, B's form,
			// name and id are returned.
			CachedStereoTypeViewModel cachedStereoTypeViewModel2 = (from f in cachedStereoTypes.Where((CachedStereoTypeViewModel st) => cachedStereoTypeViewModel.HierarchicalSuperStereotypeId.StartsWith(st.HierarchicalSuperStereotypeId)).OrderBy((CachedStereoTypeViewModel st) => st.HierarchicalSuperStereotypeId).Reverse()
				where f.DefaultFormEntityId != null
				select f).FirstOrDefault();
			defaultFormName = cachedStereoTypeViewModel2?.DefaultFormName;
			formContextStereoTypeId = cachedStereoTypeViewModel2?.EntityId;
			return cachedStereoTypeViewModel2?.DefaultFormEntityId;
		}

		/// <summary>
		/// Starts at the entity's own stereotype and moves to more general ones. At each level it
		/// keeps the form commands whose ContextQueryInstanceId equals the given id ignoring
		/// version. The first level with such a command marked IsDefault decides. A level with
		/// matches but no default is passed over, so the search continues upward. Null when the
		/// stereotype is not cached or no level has a default.
		/// </summary>
		private EntityId GetDefaultQueryForm(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, EntityId entityOrDevianceEntityId)
		{
			CachedStereoTypeViewModel contextStereoType = cachedStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => st.EntityId != null && st.EntityId.Id == entityOrDevianceEntityId.StereoTypeId);
			if (contextStereoType == null)
			{
				return null;
			}
			foreach (CachedStereoTypeViewModel item in cachedStereoTypes.Where((CachedStereoTypeViewModel st) => contextStereoType.HierarchicalSuperStereotypeId.StartsWith(st.HierarchicalSuperStereotypeId)).OrderBy((CachedStereoTypeViewModel st) => st.HierarchicalSuperStereotypeId).Reverse())
			{
				IEnumerable<CachedFormCommandsViewModel> source2 = item.CachedFormCommands.Where((CachedFormCommandsViewModel c) => c.ContextQueryInstanceId != null && c.ContextQueryInstanceId.EqualsIgnoreVersion(entityOrDevianceEntityId));
				if (source2.Any())
				{
					CachedFormCommandsViewModel cachedFormCommandsViewModel = source2.FirstOrDefault((CachedFormCommandsViewModel cmd) => cmd.IsDefault);
					if (cachedFormCommandsViewModel != null)
					{
						return cachedFormCommandsViewModel.EntityId;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same nearest-ancestor search as the name-based overload, but the start stereotype is the
		/// one named by the id's StereoTypeId.
		/// </summary>
		[Obsolete]
		private EntityId GetDefaultForm(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, EntityId entityOrDevianceEntityId)
		{
			CachedStereoTypeViewModel cachedStereoTypeViewModel = cachedStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => st.EntityId != null && st.EntityId.Id == entityOrDevianceEntityId.StereoTypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return null;
			}
			return (from f in cachedStereoTypes.Where((CachedStereoTypeViewModel st) => cachedStereoTypeViewModel.HierarchicalSuperStereotypeId.StartsWith(st.HierarchicalSuperStereotypeId)).OrderBy((CachedStereoTypeViewModel st) => st.HierarchicalSuperStereotypeId).Reverse()
				where f.DefaultFormEntityId != null
				select f).FirstOrDefault()?.DefaultFormEntityId;
		}

		/// <summary>
		/// Blank ids give null; otherwise the active project's cache, else the organization's, is
		/// searched by EntityId.Id.
		/// </summary>
		public ViewModel GetStereotypeByIdFromCache(string stereotypeId)
		{
			if (string.IsNullOrWhiteSpace(stereotypeId))
			{
				return null;
			}
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return GetStereotypeByIdFromCache(activeContextProject.StereoTypeCache, stereotypeId);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return GetStereotypeByIdFromCache(activeContextOrganization.StereoTypeCache, stereotypeId);
			}
			return null;
		}

		/// <inheritdoc />
		public ViewModel GetStereotypeByNameFromCache(string stereotypeName)
		{
			if (string.IsNullOrWhiteSpace(stereotypeName))
			{
				return null;
			}
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return GetStereotypeByNameFromCache(activeContextProject.StereoTypeCache, stereotypeName);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return GetStereotypeByNameFromCache(activeContextOrganization.StereoTypeCache, stereotypeName);
			}
			return null;
		}

		/// <summary>
		/// Returns the CustomColor from the settings of the stereotype registered for the type; no
		/// stereotype or no settings gives null. Unlike the id-based variant, super stereotypes are
		/// not consulted.
		/// </summary>
		public long? GetStereotypeCustomColorByObjectifTypeFromCache(string objectifType)
		{
			if (!(GetStereotypeByObjectifTypeFromCache(objectifType) is CachedStereoTypeViewModel cachedStereoTypeViewModel) || cachedStereoTypeViewModel.StereotypeSettings == null)
			{
				return null;
			}
			return cachedStereoTypeViewModel.StereotypeSettings.CustomColor;
		}

		/// <summary>
		/// Liefert die CustomColor des Stereotypes aus dem Cache.
		/// </summary>
		/// <param name="stereoTypeId">Die StereotypeId.</param>
		/// <returns>Die CustomColor des zugehörigen Stereotypes.</returns>
		public long? GetStereotypeCustomColorByStereoTypeIdFromCache(string stereoTypeId)
		{
			if (string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return null;
			}
			if (!(GetStereotypeByIdFromCache(stereoTypeId) is CachedStereoTypeViewModel cachedStereoTypeViewModel))
			{
				return null;
			}
			// The stereotype's own CustomColor is used first when it has one.
			long? customColor = cachedStereoTypeViewModel.StereotypeSettings?.CustomColor;
			if (customColor.HasValue)
			{
				return customColor;
			}
			// A stereotype with its own ObjectiFType ends the search with null, so colors are
			// inherited only across stereotypes without an entity type. Otherwise the super
			// stereotype is tried, and a missing super id passes null, which the blank check turns
			// into null. Example: C (no type, no color) under B (no type, color 5) returns 5.
			if (!string.IsNullOrWhiteSpace(cachedStereoTypeViewModel.ObjectiFType))
			{
				return null;
			}
			return GetStereotypeCustomColorByStereoTypeIdFromCache(cachedStereoTypeViewModel.SuperStereoTypeId?.Id);
		}

		/// <summary>
		/// Returns the first cached stereotype with exactly this ObjectiFType; later ones with the
		/// same type are never returned.
		/// </summary>
		public ViewModel GetStereotypeByObjectifTypeFromCache(string objectifType)
		{
			if (string.IsNullOrWhiteSpace(objectifType))
			{
				return null;
			}
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return GetStereotypeByObjectifTypeFromCache(activeContextProject.StereoTypeCache, objectifType);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return GetStereotypeByObjectifTypeFromCache(activeContextOrganization.StereoTypeCache, objectifType);
			}
			return null;
		}

		/// <summary>
		/// The overloads that take a cache search exactly that collection; a null collection gives
		/// null rather than an exception.
		/// </summary>
		public ViewModel GetStereotypeByIdFromCache(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereotypeId)
		{
			if (cachedStereoTypes == null)
			{
				return null;
			}
			return cachedStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => st.EntityId != null && st.EntityId.Id == stereotypeId);
		}

		public ViewModel GetStereotypeByNameFromCache(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereoTypeName)
		{
			if (cachedStereoTypes == null)
			{
				return null;
			}
			return cachedStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => st.Name == stereoTypeName);
		}

		public ViewModel GetStereotypeByObjectifTypeFromCache(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string objectifType)
		{
			if (cachedStereoTypes == null)
			{
				return null;
			}
			return cachedStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => st.ObjectiFType == objectifType);
		}

		/// <summary>
		/// Lazy depth-first walk: each direct child is yielded before its own descendants, and the
		/// start stereotype itself is not included. Example: A with children B and C, and B with
		/// child D, yields B, D, C.
		/// </summary>
		private IEnumerable<ViewModel> GetAllSubStereoTypesFromCache(string stereoTypeId)
		{
			foreach (ViewModel subStereoType in GetSubStereotypesFromCache(stereoTypeId))
			{
				yield return subStereoType;
				foreach (ViewModel item in GetAllSubStereoTypesFromCache(subStereoType.EntityId.Id))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Liefert alle Substereotypen aus den Cache.
		/// </summary>
		/// <param name="stereotypeId">Das zugehörige Stereotype.</param>
		/// <returns>Die Stereotypen, welche dem übergebene Stereotype zugeordnet sind.</returns>
		public IEnumerable<ViewModel> GetSubStereotypesFromCache(string stereotypeId)
		{
			// A blank id gives null, while no open context gives an empty sequence, so callers see
			// two different empty results.
			if (string.IsNullOrWhiteSpace(stereotypeId))
			{
				return null;
			}
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return GetSubStereotypesFromCache(activeContextProject.StereoTypeCache, stereotypeId);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return GetSubStereotypesFromCache(activeContextOrganization.StereoTypeCache, stereotypeId);
			}
			return Enumerable.Empty<ViewModel>();
		}

		/// <inheritdoc />
		public IEnumerable<ViewModel> GetSubStereotypesInHierarchyFromCache(string stereotypeId, bool includeContextStereoType)
		{
			// Same null-versus-empty behaviour as GetSubStereotypesFromCache, for the whole
			// subtree instead of direct children.
			if (string.IsNullOrWhiteSpace(stereotypeId))
			{
				return null;
			}
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return GetSubStereotypesInHierarchyFromCache(activeContextProject.StereoTypeCache, stereotypeId, includeContextStereoType);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return GetSubStereotypesInHierarchyFromCache(activeContextOrganization.StereoTypeCache, stereotypeId, includeContextStereoType);
			}
			return Enumerable.Empty<ViewModel>();
		}

		/// <inheritdoc />
		public IEnumerable<ViewModel> GetSubStereotypesInHierarchyFromCache(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereoTypeId, bool includeContextStereoType)
		{
			// The context stereotype is resolved through the active context's cache, while the
			// filter runs over cachedStereoTypes. Every entry whose path starts with the context's
			// path is returned: all descendants at any depth, plus the context stereotype itself
			// when includeContextStereoType is true. An unknown id or a null cache gives an empty
			// sequence.
			if (cachedStereoTypes == null || !(GetStereotypeByIdFromCache(stereoTypeId) is CachedStereoTypeViewModel cachedStereoTypeViewModel))
			{
				return Enumerable.Empty<ViewModel>();
			}
			string contextStereoTypeHid = cachedStereoTypeViewModel.HierarchicalSuperStereotypeId;
			return from st in cachedStereoTypes
				where st.HierarchicalSuperStereotypeId.StartsWith(contextStereoTypeHid) && (includeContextStereoType || st.EntityId?.Id != stereoTypeId)
				select st;
		}

		/// <summary>
		/// Direct children only: an entry qualifies when its path is exactly "parent,self," or ends
		/// with ",parent,self,". Example: for parent B, "A,B,D," matches, but "A,B,D,E," does not,
		/// because its last two segments are D and E. Entries without a path never match.
		/// </summary>
		public IEnumerable<ViewModel> GetSubStereotypesFromCache(ReadOnlyObservableCollection<CachedStereoTypeViewModel> cachedStereoTypes, string stereotypeId)
		{
			if (cachedStereoTypes == null)
			{
				return null;
			}
			return from st in cachedStereoTypes
				where st.HierarchicalSuperStereotypeId != null && (st.HierarchicalSuperStereotypeId == $"{stereotypeId},{st.EntityId.Id}," || st.HierarchicalSuperStereotypeId.EndsWith($",{stereotypeId},{st.EntityId.Id},"))
				select st;
		}

		/// <summary>
		/// Liefert den State aus dem Cache.
		/// </summary>
		/// <param name="stateName">Fullname des State.</param>
		/// <param name="stereoTypeId">Das zugehörige Stereotype.</param>
		/// <returns>Der State.</returns>
		public ViewModel GetStateByNameFromCache(string stateName, string stereoTypeId)
		{
			// Both the state name and the stereotype id must be non-blank; the state machines come
			// from WorkspaceService for the active context.
			if (string.IsNullOrWhiteSpace(stateName) || string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return null;
			}
			return GetStateByNameFromCache(from AvailableStateMachineViewModel sm in WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext()
				select sm, stateName, stereoTypeId);
		}

		public StateViewModel GetStateByNameFromCache(IEnumerable<AvailableStateMachineViewModel> cachedStateMachines, string stateName, string stereoTypeId)
		{
			if (!(GetStereotypeByIdFromCache(stereoTypeId) is CachedStereoTypeViewModel stereoType))
			{
				return null;
			}
			if (string.IsNullOrEmpty(stereoType.HierarchicalSuperStereotypeId))
			{
				return null;
			}
			// Keeps the state machines that have a behaviour on this stereotype or one of its
			// ancestors, found by path prefix. From those it collects every state with the given
			// name.
			IEnumerable<StateViewModel> enumerable = from sm in cachedStateMachines.Where((AvailableStateMachineViewModel stateMachine) => stateMachine.StereoTypeBehaviours.Any((StereoTypeBehaviourViewModel behave) => behave.StereoType != null && stereoType.HierarchicalSuperStereotypeId.StartsWith(behave.StereoType.HierarchicalSuperStereotypeId))).SelectMany((AvailableStateMachineViewModel sm) => sm.States.Where((StateViewModel state) => state.Name == stateName))
				select sm;
			// The match must be unique: zero or several states give null. Example: machines bound
			// to A and to B both define a state "Open", and a stereotype under B gives null.
			if (enumerable == null || enumerable.Count() != 1)
			{
				return null;
			}
			return enumerable.Single();
		}

		/// <summary>
		/// Liefert den State aus dem Cache.
		/// </summary>
		/// <param name="stateId">Die ID des State.</param>
		/// <param name="stereoTypeId">Das zugehörige Stereotype.</param>
		/// <returns>Der State.</returns>
		public ViewModel GetStateByIdFromCache(EntityId stateId, string stereoTypeId)
		{
			// A null state id or a blank stereotype id gives null.
			if (stateId == null || string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return null;
			}
			return GetStateByIdFromCache(from AvailableStateMachineViewModel sm in WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext()
				select sm, stateId, stereoTypeId);
		}

		/// <summary>
		/// Returns the first state in any machine whose id equals stateId ignoring version; the
		/// match uses the state id alone.
		/// </summary>
		public StateViewModel GetStateByIdFromCache(IEnumerable<AvailableStateMachineViewModel> cachedStateMachines, EntityId stateId, string stereoTypeId)
		{
			return (from sm in cachedStateMachines
				from state in sm.States
				where stateId.EqualsIgnoreVersion(state.EntityId)
				select state).FirstOrDefault();
		}

		/// <summary>
		/// Liefert alle Benutzerdefinierten Befehle aus dem Cache.
		/// </summary>
		/// <returns>Die Kommandos.</returns>
		public IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommandsFromCache()
		{
			// The cached infos are copied once, then a command is created lazily from each, and
			// infos whose CreateCommand returns null are dropped. Every enumeration of the result
			// creates new command instances.
			List<ICachedUserDefinedCommandInfo> cachedCommandInfos = new List<ICachedUserDefinedCommandInfo>();
			cachedCommandInfos.AddRange(GetCachedUserDefinedCommandsFromCache());
			return from cachedCommandInfo in cachedCommandInfos
				select cachedCommandInfo.CreateCommand() into cmd
				where cmd != null
				select cmd;
		}

		/// <inheritdoc />
		public IEnumerable<IUserDefinedViewModelCommand> GetAvailableUserDefinedCommandDefinitionsFromCache(IEnumerable<string> entityTypeIds)
		{
			// For each cached command and each entity type id, the command is created when its
			// required stereotype lies within the hierarchy of the stereotype registered for that
			// type, that is, when its path starts with that stereotype's path. Type ids without a
			// stereotype are skipped. A command matching several type ids is created once per
			// match.
			List<IUserDefinedViewModelCommand> list = new List<IUserDefinedViewModelCommand>();
			foreach (ICachedUserDefinedCommandInfo cachedCommandInfo in GetCachedUserDefinedCommandsFromCache())
			{
				foreach (string subTypeId in entityTypeIds)
				{
					if (!(GetStereotypeByObjectifTypeFromCache(subTypeId) is CachedStereoTypeViewModel cachedStereoTypeViewModel))
					{
						continue;
					}
					string stereoTypeHierarchicalIdFormCache = GetStereoTypeHierarchicalIdFormCache(cachedCommandInfo.RequiredStereoTypeId);
					if (!string.IsNullOrEmpty(stereoTypeHierarchicalIdFormCache) && stereoTypeHierarchicalIdFormCache.StartsWith(cachedStereoTypeViewModel.HierarchicalSuperStereotypeId))
					{
						IUserDefinedViewModelCommand userDefinedViewModelCommand = cachedCommandInfo.CreateCommand();
						if (userDefinedViewModelCommand != null)
						{
							list.Add(userDefinedViewModelCommand);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Liefert die benutzerdefinierten Kommandos aus dem Cache.
		/// </summary>
		/// <param name="entityIds">EntityIds für die Ermittlung.</param>
		/// <returns>Liste der gefundenen Kommandos.</returns>
		public IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommandsFromCache(IEnumerable<EntityId> entityIds)
		{
			// Iterator method: nothing runs until the result is enumerated. entityIds is copied
			// into a list so it can be walked once per command without re-running its source.
			List<ICachedUserDefinedCommandInfo> cachedCommandInfos = new List<ICachedUserDefinedCommandInfo>(GetCachedUserDefinedCommandsFromCache());
			entityIds = entityIds.ToList();
			// Memo from required stereotype id to its effective entity type, shared across all
			// command and entity pairs so IsCommandObjectifTypeValid walks each hierarchy once.
			IDictionary<string, string> entityTypeByStereoTypeId = new Dictionary<string, string>();
			foreach (ICachedUserDefinedCommandInfo cachedCommandInfo in cachedCommandInfos)
			{
				foreach (EntityId item in entityIds)
				{
					if (!IsValidCommandForContextId(cachedCommandInfo, item, entityTypeByStereoTypeId))
					{
						continue;
					}
					IUserDefinedViewModelCommand userDefinedViewModelCommand = cachedCommandInfo.CreateCommand();
					if (userDefinedViewModelCommand != null)
					{
						// Each created command is bound to the entity it was found valid for, so
						// one info can yield several commands, one per matching entity.
						userDefinedViewModelCommand.DevianceContextEntityId = item;
						yield return userDefinedViewModelCommand;
					}
				}
			}
		}

		/// <summary>
		/// Liefert die benutzerdefinierten Kommandos aus dem Cache.
		/// </summary>
		/// <param name="contextViewModel">Der konkrete Context.</param>
		/// <param name="devianceEntityIds">Die IDs der übergeordneten, deviation.</param>
		/// <returns>Liste der gefundenen Kommandos.</returns>
		public IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommandsFromCache(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
		{
			// Null ids are dropped and the context's own id is appended; Distinct then removes
			// repeats, so an id given both ways yields its commands once.
			List<EntityId> list = new List<EntityId>(devianceEntityIds.Where((EntityId id) => id != null));
			if (contextViewModel.EntityId != null)
			{
				list.Add(contextViewModel.EntityId);
			}
			return GetUserDefinedCommandsFromCache(list.Distinct());
		}

		/// <summary>
		/// A project contributes its extension and AI assistant commands before its stereotype
		/// commands, an organization only its stereotype commands, and nothing open gives an empty
		/// sequence.
		/// </summary>
		private IEnumerable<ICachedUserDefinedCommandInfo> GetCachedUserDefinedCommandsFromCache()
		{
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return GetProjectCachedUserDefinedCommandsFromCache(activeContextProject);
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return GetCachedUserDefinedCommands(activeContextOrganization.StereoTypeCache);
			}
			return Enumerable.Empty<ICachedUserDefinedCommandInfo>();
		}

		/// <summary>
		/// Lazy; the project's caches are read on enumeration, in the order extension, AI
		/// assistant, stereotype commands.
		/// </summary>
		private IEnumerable<ICachedUserDefinedCommandInfo> GetProjectCachedUserDefinedCommandsFromCache(ProjectViewModel activeProject)
		{
			foreach (CachedExtensionCommandViewModel extensionCommand in activeProject.ExtensionCommandCache)
			{
				yield return extensionCommand;
			}
			foreach (CachedAiAssistantCommandViewModel aiAssistantCommand in activeProject.ConfigurableAiAssistantCommandCache)
			{
				yield return aiAssistantCommand;
			}
			foreach (ICachedUserDefinedCommandInfo item in GetCachedUserDefinedCommands(activeProject.StereoTypeCache))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Yields the stereotype commands of the organization's cache, the same sequence
		/// GetCachedUserDefinedCommands produces for it.
		/// </summary>
		private IEnumerable<ICachedUserDefinedCommandInfo> GetOrganizationCachedUserDefinedCommandsFromCache(WorkspaceOrganizationViewModel activeOrganization)
		{
			foreach (ICachedUserDefinedCommandInfo item in GetCachedUserDefinedCommands(activeOrganization.StereoTypeCache))
			{
				yield return item;
			}
		}

		/// <summary>
		/// For each stereotype, yields every form command followed by its create-with-form-parent
		/// entries, then the hierarchical query, document template and pattern commands. A null
		/// cache ends the sequence at once.
		/// </summary>
		private IEnumerable<ICachedUserDefinedCommandInfo> GetCachedUserDefinedCommands(ReadOnlyObservableCollection<CachedStereoTypeViewModel> stereoTypeCache)
		{
			if (stereoTypeCache == null)
			{
				yield break;
			}
			foreach (CachedStereoTypeViewModel stereoType in stereoTypeCache)
			{
				foreach (CachedFormCommandsViewModel formCommand in stereoType.CachedFormCommands)
				{
					yield return formCommand;
					foreach (CachedCreateWithFormParentStereotypeModel createWithFormParentStereotype in formCommand.CreateWithFormParentStereotypes)
					{
						yield return createWithFormParentStereotype;
					}
				}
				foreach (CachedHierarchicalQueryCommandViewModel hierarchicalQueryCommand in stereoType.CachedHierarchicalQueryCommands)
				{
					yield return hierarchicalQueryCommand;
				}
				foreach (CachedDocumentTemplateCommandViewModel docTempCommand in stereoType.CachedDocumentTemplateCommands)
				{
					yield return docTempCommand;
				}
				foreach (CachedPatternCommandModel patternCommand in stereoType.CachedPatternCommands)
				{
					yield return patternCommand;
				}
			}
		}

		/// <summary>
		/// A command fits an entity only when it belongs to the entity's context, both stereotypes
		/// resolve to non-blank paths in the active cache, and the entity's stereotype is the
		/// required one or a descendant. Example: a required path "A,B," fits an entity with path
		/// "A,B,C," but not one with "A,D,". Form commands must also match on entity type.
		/// </summary>
		private bool IsValidCommandForContextId(ICachedUserDefinedCommandInfo cachedCommandInfo, EntityId contextEntityId, IDictionary<string, string> entityTypeByStereoTypeId)
		{
			if (contextEntityId == null || cachedCommandInfo == null)
			{
				return false;
			}
			// A command without a CommandContextId never fits any entity.
			if (!cachedCommandInfo.CommandContextId.HasValue || cachedCommandInfo.CommandContextId.Value != contextEntityId.ContextId)
			{
				return false;
			}
			if (!TryGetStereoTypeHierarchicalIdFormCache(contextEntityId.StereoTypeId, out var hierarchicalSuperStereoTypeId))
			{
				return false;
			}
			if (!TryGetStereoTypeHierarchicalIdFormCache(cachedCommandInfo.RequiredStereoTypeId, out var hierarchicalSuperStereoTypeId2))
			{
				return false;
			}
			if (!hierarchicalSuperStereoTypeId.StartsWith(hierarchicalSuperStereoTypeId2))
			{
				return false;
			}
			// Commands other than form commands are accepted once the context and hierarchy checks
			// pass.
			if (!(cachedCommandInfo is CachedFormCommandsViewModel))
			{
				return true;
			}
			return IsCommandObjectifTypeValid(contextEntityId.EntityTypeId, cachedCommandInfo.RequiredStereoTypeId, entityTypeByStereoTypeId);
		}

		/// <summary>
		/// Compares the entity's type id with the ObjectiFType of the nearest stereotype, starting
		/// at the required one, that has such a type. A blank expected type always fails the
		/// comparison. Results are memoised in entityTypeByStereoTypeId, so later calls for the
		/// same id skip the hierarchy walk.
		/// </summary>
		private bool IsCommandObjectifTypeValid(string commandInfoEntityType, string requiredStereoTypeId, IDictionary<string, string> entityTypeByStereoTypeId)
		{
			bool AreObjectifTypesEqual(string commandInfoType, string requiredStereoTypeType)
			{
				if (!string.IsNullOrWhiteSpace(requiredStereoTypeType))
				{
					return commandInfoType == requiredStereoTypeType;
				}
				return false;
			}
			if (requiredStereoTypeId == null)
			{
				return false;
			}
			if (entityTypeByStereoTypeId.TryGetValue(requiredStereoTypeId, out var value))
			{
				return AreObjectifTypesEqual(commandInfoEntityType, value);
			}
			if (!TryGetContextOrParentStereoTypeWithObjectifType(requiredStereoTypeId, out var cachedStereoTypeViewModel))
			{
				// A stored null makes later memo hits fail the comparison too, without walking the
				// hierarchy again.
				entityTypeByStereoTypeId[requiredStereoTypeId] = null;
				return false;
			}
			entityTypeByStereoTypeId[requiredStereoTypeId] = cachedStereoTypeViewModel.ObjectiFType;
			return AreObjectifTypesEqual(commandInfoEntityType, cachedStereoTypeViewModel.ObjectiFType);
		}

		/// <summary>
		///  Methode zum Holen von versteckten Mengenfunktionskommandos der angegebenen <see cref="T:Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType" />.
		/// </summary>
		/// <param name="stereoTypeId">Id des Stereotyps.</param>
		/// <returns>Die Namen der versteckten Kommandos.</returns>
		public IEnumerable<string> GetHiddenFunctionalScopeCommandNamesFromCache(string stereoTypeId)
		{
			// Hidden functional-scope commands exist only for the active project; an organization
			// context or a missing FunctionalScopeCache gives an empty sequence.
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject == null || activeContextProject.FunctionalScopeCache == null)
			{
				return Enumerable.Empty<string>();
			}
			return from cmd in activeContextProject.FunctionalScopeCache.CachedHiddenCommandConfigurations
				where cmd.StereoTypeId.Id == stereoTypeId
				select cmd.CommandName;
		}

		/// <summary>
		///  Methode zum Holen der <see cref="T:Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType" /> Ids, für die das angegebene Mengenfunktionskommando versteckt ist.
		/// </summary>
		/// <param name="commandName">Name des Kommandos.</param>
		/// <returns><see cref="T:Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType" /> Ids oder ein leerer Iterator, wenn kein aktives Projekt vorhanden ist.</returns>
		public IEnumerable<string> GetHiddenFunctionalScopeStereoTypeIdsFromCache(string commandName)
		{
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject == null || activeContextProject.FunctionalScopeCache == null)
			{
				return Enumerable.Empty<string>();
			}
			// Lazy filter on the exact command name; each matching configuration yields its
			// stereotype's id.
			return from cmd in activeContextProject.FunctionalScopeCache.CachedHiddenCommandConfigurations
				where cmd.CommandName == commandName
				select cmd.StereoTypeId.Id;
		}

		/// <summary>
		/// Liefert, ob eine Projekt-Verbindung aufgebaut ist, da im Menü-Cache die Container initialisiert werden.
		/// </summary>
		/// <returns><c>true</c>, wenn eine Projekt-Verbindung aufgebaut ist, ansonsten <c>false</c>.</returns>
		public bool HasActiveProject()
		{
			// Goes through GetActiveContextProject, so this is false while the workspace is
			// hidden, even if ActiveProject is set.
			return GetActiveContextProject() != null;
		}

		/// <summary>
		/// Liefert, ob eine Organisations-Verbindung aufgebaut ist, da im Menü-Cache die Container initialisiert werden.
		/// </summary>
		/// <returns><c>true</c>, wenn eine Organisations-Verbindung aufgebaut ist, ansonsten <c>false</c>.</returns>
		public bool HasActiveOrganization()
		{
			return GetActiveContextOrganization() != null;
		}

		/// <summary>
		/// Liefert die ContextId des aktiven Projektes.
		/// </summary>
		public string GetActiveProjectContextId()
		{
			// Id of the active project, or null when none is active or the workspace is hidden.
			return GetActiveContextProject()?.Id;
		}

		/// <summary>
		/// Gate for every cache lookup in this class: while ApplicationService.WorkspaceIsVisible
		/// is false, no project counts as active.
		/// </summary>
		private ProjectViewModel GetActiveContextProject()
		{
			if (ApplicationService.WorkspaceIsVisible)
			{
				return ActiveProject;
			}
			return null;
		}

		/// <summary>
		/// Same gate as GetActiveContextProject, for the organization.
		/// </summary>
		private WorkspaceOrganizationViewModel GetActiveContextOrganization()
		{
			if (ApplicationService.WorkspaceIsVisible)
			{
				return ActiveOrganization;
			}
			return null;
		}

		/// <summary>
		/// The create and edit variants differ only in the isCreateForm flag that reaches
		/// FormCommandsService together with the active context.
		/// </summary>
		public EntityId GetDefaultCreateForm(EntityId entityOrDevianceEntityId)
		{
			return GetDefaultForm(entityOrDevianceEntityId, isCreateForm: true);
		}

		public EntityId GetDefaultEditForm(EntityId entityOrDevianceEntityId)
		{
			return GetDefaultForm(entityOrDevianceEntityId, isCreateForm: false);
		}

		public EntityId GetDefaultCreateForm(EntityId contextEntityId, string stereoTypeName)
		{
			return GetDefaultForm(contextEntityId, stereoTypeName, isCreateForm: true);
		}

		public EntityId GetDefaultEditForm(EntityId contextEntityId, string stereoTypeName)
		{
			return GetDefaultForm(contextEntityId, stereoTypeName, isCreateForm: false);
		}

		public EntityId GetDefaultCreateFormInContext(string stereoTypeName, long contextId, out string defaultFormName, out EntityId formContextStereoTypeId)
		{
			return GetDefaultCreateFormInContext(stereoTypeName, contextId, isCreateForm: true, out defaultFormName, out formContextStereoTypeId);
		}

		/// <summary>
		/// Routes through the private GetDefaultCreateFormInContext with isCreateForm false, so the
		/// private method serves both create and edit lookups.
		/// </summary>
		public EntityId GetDefaultEditFormInContext(string stereoTypeName, long contextId, out string defaultFormName, out EntityId formContextStereoTypeId)
		{
			return GetDefaultCreateFormInContext(stereoTypeName, contextId, isCreateForm: false, out defaultFormName, out formContextStereoTypeId);
		}

		private EntityId GetDefaultForm(EntityId entityOrDevianceEntityId, bool isCreateForm)
		{
			return FormCommandsService.GetDefaultForm(GetActiveContext(), entityOrDevianceEntityId, isCreateForm);
		}

		private EntityId GetDefaultForm(EntityId contextEntityId, string stereoTypeName, bool isCreateForm)
		{
			return FormCommandsService.GetDefaultForm(GetActiveContext(), contextEntityId, stereoTypeName, isCreateForm);
		}

		private EntityId GetDefaultCreateFormInContext(string stereoTypeName, long contextId, bool isCreateForm, out string defaultFormName, out EntityId formContextStereoTypeId)
		{
			return FormCommandsService.GetDefaultFormInContext(GetActiveContext(), stereoTypeName, contextId, isCreateForm, out defaultFormName, out formContextStereoTypeId);
		}

		/// <summary>
		/// Active project if any, else active organization, else null; a null context is passed on
		/// to FormCommandsService as it is.
		/// </summary>
		private ViewModel GetActiveContext()
		{
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return activeContextProject;
			}
			return GetActiveContextOrganization();
		}

		/// <summary>
		/// Returns the stereotype and its ancestors, nearest first, and an empty list for a blank
		/// id. With excludeAbstractStereoTypes the walk stops before the first stereotype named in
		/// StereoTypeFilters.AbstractElementStereoTypes. With breakOnStereoTypeWithObjectifType it
		/// stops after the first one that has an ObjectiFType. Example: C under B (typed) under A,
		/// with all flags true, gives [C, B].
		/// </summary>
		public IList<ICachedStereoTypeViewModel> GetStereoTypeAndSuperStereoTypesFromCache(string stereoTypeId, bool includeContextStereoType, bool breakOnStereoTypeWithObjectifType, bool excludeAbstractStereoTypes)
		{
			IList<ICachedStereoTypeViewModel> result = new List<ICachedStereoTypeViewModel>();
			if (string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return result;
			}
			IList<CachedStereoTypeViewModel> activeStereoTypeCache = GetActiveStereoTypeCache();
			IList<CachedStereoTypeViewModel> orderedStereoTypeAndSuperStereoTypes = GetOrderedStereoTypeAndSuperStereoTypes(stereoTypeId, activeStereoTypeCache, orderByAscending: false);
			for (int i = 0; i < orderedStereoTypeAndSuperStereoTypes.Count; i++)
			{
				// Index 0 is the stereotype itself. It is skipped before the abstract check, so a
				// skipped context stereotype never ends the walk.
				if (i == 0 && !includeContextStereoType)
				{
					continue;
				}
				CachedStereoTypeViewModel cachedStereoTypeViewModel = orderedStereoTypeAndSuperStereoTypes[i];
				if (excludeAbstractStereoTypes && StereoTypeFilters.AbstractElementStereoTypes.Contains(cachedStereoTypeViewModel.Name))
				{
					break;
				}
				result.Add(cachedStereoTypeViewModel);
				if (breakOnStereoTypeWithObjectifType && !string.IsNullOrWhiteSpace(cachedStereoTypeViewModel.ObjectiFType))
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// The active cache is returned directly, since ReadOnlyObservableCollection implements
		/// IList; with nothing open a new empty list is returned.
		/// </summary>
		private IList<CachedStereoTypeViewModel> GetActiveStereoTypeCache()
		{
			ProjectViewModel activeContextProject = GetActiveContextProject();
			if (activeContextProject != null)
			{
				return activeContextProject.StereoTypeCache;
			}
			WorkspaceOrganizationViewModel activeContextOrganization = GetActiveContextOrganization();
			if (activeContextOrganization != null)
			{
				return activeContextOrganization.StereoTypeCache;
			}
			return new List<CachedStereoTypeViewModel>();
		}

		/// <summary>
		/// Finds the nearest stereotype, starting with the given one, that has a non-blank
		/// ObjectiFType; false when the id is blank, unknown, or no typed ancestor exists.
		/// </summary>
		private bool TryGetContextOrParentStereoTypeWithObjectifType(string stereoTypeId, out CachedStereoTypeViewModel cachedStereoTypeViewModel)
		{
			cachedStereoTypeViewModel = null;
			if (string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return false;
			}
			IList<CachedStereoTypeViewModel> activeStereoTypeCache = GetActiveStereoTypeCache();
			IList<CachedStereoTypeViewModel> orderedStereoTypeAndSuperStereoTypes = GetOrderedStereoTypeAndSuperStereoTypes(stereoTypeId, activeStereoTypeCache, orderByAscending: false);
			cachedStereoTypeViewModel = orderedStereoTypeAndSuperStereoTypes.FirstOrDefault((CachedStereoTypeViewModel st) => !string.IsNullOrWhiteSpace(st.ObjectiFType));
			return cachedStereoTypeViewModel != null;
		}

		/// <summary>
		/// The start stereotype is looked up in the active cache, while the ancestors are filtered
		/// from stereoTypeCache; every caller here passes the active cache. Ancestors are entries
		/// whose path is a prefix of the start's path, and shorter prefixes sort first. Example:
		/// "A,", "A,B," and "A,B,C," in descending order give C, B, A, nearest first.
		/// </summary>
		private IList<CachedStereoTypeViewModel> GetOrderedStereoTypeAndSuperStereoTypes(string stereoTypeId, IList<CachedStereoTypeViewModel> stereoTypeCache, bool orderByAscending)
		{
			if (stereoTypeCache == null)
			{
				return new List<CachedStereoTypeViewModel>();
			}
			if (string.IsNullOrWhiteSpace(stereoTypeId))
			{
				return new List<CachedStereoTypeViewModel>();
			}
			CachedStereoTypeViewModel contextStereoType = GetActiveStereoTypeCache().FirstOrDefault((CachedStereoTypeViewModel st) => st.EntityId != null && st.EntityId.Id == stereoTypeId);
			if (contextStereoType == null)
			{
				return new List<CachedStereoTypeViewModel>();
			}
			IEnumerable<CachedStereoTypeViewModel> source = stereoTypeCache.Where((CachedStereoTypeViewModel st) => contextStereoType.HierarchicalSuperStereotypeId.StartsWith(st.HierarchicalSuperStereotypeId));
			if (!orderByAscending)
			{
				return source.OrderByDescending((CachedStereoTypeViewModel st) => st.HierarchicalSuperStereotypeId).ToList();
			}
			return source.OrderBy((CachedStereoTypeViewModel st) => st.HierarchicalSuperStereotypeId).ToList();
		}

		/// <summary>
		/// False for a blank id, an uncached stereotype or a blank path; the out value is then null
		/// or blank.
		/// </summary>
		private bool TryGetStereoTypeHierarchicalIdFormCache(string stereotypeId, out string hierarchicalSuperStereoTypeId)
		{
			hierarchicalSuperStereoTypeId = null;
			if (string.IsNullOrWhiteSpace(stereotypeId))
			{
				return false;
			}
			CachedStereoTypeViewModel cachedStereoTypeViewModel = SafeGetStereoTypeFromCache(stereotypeId);
			if (cachedStereoTypeViewModel == null)
			{
				return false;
			}
			hierarchicalSuperStereoTypeId = cachedStereoTypeViewModel.HierarchicalSuperStereotypeId;
			return !string.IsNullOrWhiteSpace(hierarchicalSuperStereoTypeId);
		}

		/// <summary>
		/// Explicit interface member that exposes the base InstanceId through IWorkspaceMenu.
		/// </summary>
		long IWorkspaceMenu.InstanceId => base.InstanceId;
	}
}
