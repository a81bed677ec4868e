/*
 * Builds, for a WPF binding, the dictionary of menu commands that a backstage menu view model
 * should show. Convert tests the bound value against a chain of menu view model types, and the
 * first match decides which command keys are passed to AddCommand. Those keys come from the
 * constants here, sometimes suffixed with a stereotype hierarchy through BuildCommandName.
 * AddCommand copies a command into the result when it reports itself visible and the rights check
 * agrees, and removes its key from the dictionary read from viewModel.Commands either way;
 * RemoveApplicationMenuCommand only removes keys. Some branches also depend on profile
 * availability, organization or project kind, an owner entity, or a cached stereotype hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
	/// <summary>
	/// Holds no fields but constants and the static Instance, so one object can be reused by every
	/// binding; only the forward direction of the conversion is supported.
	/// </summary>
	public class BackstageMenuCommandConverter : IValueConverter
	{
		/// <summary>
		/// Each constant is the full type name of a command class and is used as a key into
		/// viewModel.Commands, either as is or with a suffix from BuildCommandName. A key must
		/// match exactly: if a command is registered under a different name, ContainsKey fails in
		/// AddCommand and the entry is silently left out.
		/// </summary>
		private const string CREATE_MENU_CREATE_ORGANIZATION_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuViewCreateOrganizationCommand";
		private const string CREATE_MENU_CREATE_PROJECT_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuViewCreateProjectCommand";
		private const string CREATE_MENU_CREATE_PROGRAM_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuViewCreateProgramCommand";
		private const string CREATE_MENU_CREATE_PORTFOLIO_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuViewCreatePortfolioCommand";
		private const string CREATE_MENU_IMPORT_PROJECT_TEMPLATE_FROM_CLOUD_STORAGE_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuViewImportProjectTemplateFromCloudStorageCommand";
		private const string CREATE_MENU_IMPORT_TUTORIAL_FROM_CLOUD_STORAGE_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuViewImportTutorialFromCloudStorageCommand";
		/// <summary>
		/// When viewModel.Commands lacks this key, AddCommand does nothing, so the create menu
		/// simply shows one entry fewer.
		/// </summary>
		private const string CREATE_MENU_CREATE_WEB_DEMO_AREA_COMMAND = "Ixtevo.Extensions.WebDemoExtension.WebDemoExtensionViewModels.Commands.CreateMenuCommandsCreateWebDemoAreaCommand";
		private const string CREATE_MENU_CREATE_NONWORKINGDAY_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuCommandsCreateNonWorkingDayCommand";
		private const string CREATE_MENU_CREATE_REGION_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.CreateMenuCommandsCreateRegionsCommand";
		private const string ORGANIZATION_MENU_EDIT_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.OrganizationMenuCommandsEditCommand";
		private const string ORGANIZATION_MENU_SHOW_USERS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.OrganizationMenuViewShowUsersCommand";
		private const string ORGANIZATION_EXPORT_MENU_EXPORT_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.OrganizationExportMenuCommandsExportOrganizationCommand";
		private const string ORGANIZATION_MENU_EDIT_CONFIGURATION_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.OrganizationSettingsMenuViewEditWizardConfigurationCommand";
		private const string ORGANIZATION_MENU_EDIT_RIGHTS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.OrganizationMenuViewEditRightsCommand";
		private const string ORGANIZATION_SETTINGS_MENU_DELETE_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.OrganizationSettingsMenuViewDeleteCommand";
		private const string PROJECT_MENU_EDIT_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectMenuCommandsEditCommand";
		private const string PROJECT_MENU_EDIT_RIGHTS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectMenuViewEditRightsCommand";
		private const string PROJECT_MENU_EDIT_CONFIGURATION_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectSettingsMenuViewEditWizardConfigurationCommand";
		private const string PROJECT_EXPORT_MENU_EXPORT_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ProjectExportMenuCommandsExportProjectCommand";
		private const string PROJECT_IMPORT_MENU_IMPORT_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ProjectImportMenuCommandsImportProjectCommand";
		private const string PROJECT_IMPORT_MENU_IMPORT_REQIF_COMMAND = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands.ProjectImportMenuCommandsImportReqIfCommand";
		private const string PROJECT_IMPORT_MENU_DERIVE_REQ_FROM_PROJECT_COMMAND = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands.ProjectImportMenuRequirementCommandsDeriveRequirementsFromProjectCommand";
		private const string PROJECT_EXPORT_MENU_EXPORT_REQIF_COMMAND = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands.ProjectExportMenuCommandsExportReqIfCommand";
		private const string PROJECT_SETTINGS_MENU_UPDATE_VARIANT_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ProjectSettingsMenuCommandsUpdateTemplateVariantCommand";
		private const string PROJECT_SETTINGS_MENU_UPDATE_PROJECT_FROM_VARIANT_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ProjectSettingsMenuCommandsUpdateVariantFromTemplateCommand";
		private const string PROJECT_MENU_SHOW_PROJECT_USERS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectMenuViewShowProjectUsersCommand";
		private const string PROJECT_MENU_SHOW_VALUE_STREAMS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectMenuViewShowValueStreamsCommand";
		private const string PROJECT_MENU_SHOW_WORKING_DAYS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectMenuViewShowProjectWorkingDaysCommand";
		private const string PROJECT_MENU_EDIT_GUIDELINE_COMMAND = "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands.ProjectMenuViewCommandsEditGuidelineCommand";
		private const string PROJECT_SHARE_MENU_CREATE_LINKFILE_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectShareMenuCommandsCreateLinkFileCommand";
		private const string PROJECT_SHARE_MENU_CREATE_HYPERLINK_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectShareMenuCommandsCreateHyperlinkCommand";
		private const string PROJECT_SHARE_MENU_CREATE_LINKMAIL_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectShareMenuCommandsCreateLinkMailCommand";
		private const string PROJECT_MENU_SHOW_MAILBOX_COMMAND = "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands.ProjectMenuCommandsShowMailboxCommand";
		private const string PROJECT_SETTINGS_MENU_CONFIGURE_MAILBOX_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectSettingsMenuViewEditMailboxConfigurationCommand";
		private const string ORGANIZATION_SHARE_MENU_CREATE_LINKFILE_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.OrganizationShareMenuCommandsCreateLinkFileCommand";
		private const string ORGANIZATION_SHARE_MENU_CREATE_HYPERLINK_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.OrganizationShareMenuCommandsCreateHyperlinkCommand";
		private const string ORGANIZATION_SHARE_MENU_CREATE_LINKMAIL_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.OrganizationShareMenuCommandsCreateLinkMailCommand";
		private const string ORGANIZATION_MENU_EDIT_GUIDELINE_COMMAND = "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands.OrganizationMenuCommandsEditGuidelineCommand";
		private const string PERSONAL_MENU_SHOW_WORKING_DAYS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.PersonalMenuViewShowWorkingDaysCommand";
		private const string SYSTEM_MENU_DATABASEUSERS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.SystemMenuViewShowDatabaseUsersCommand";
		private const string SYSTEM_MENU_COSTCENTERS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.SystemMenuViewShowCostCentersCommand";
		private const string PERSONAL_MENU_EMPLOYEEPRESENCES_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.PersonalMenuViewShowEmployeePresencesCommand";
		private const string SYSTEM_SETTINGS_MENU_LICENSEMANAGEMENT_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.SystemSettingsMenuViewShowLicenseManagementCommand";
		private const string SYSTEM_SETTINGS_MENU_COMMONSETTINGS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.SystemSettingsMenuCommandsEditGeneralSettingsCommand";
		private const string PERSONAL_MENU_NOTIFICATIONSETTINGS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.PersonalMenuViewEditNotificationSettingsCommand";
		private const string PERSONAL_MENU_STARTUPSETTINGS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.PersonalMenuViewEditStartupSettingsCommand";
		private const string PERSONAL_MENU_EDITUSER_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.PersonalMenuViewEditCurrentDatabaseUserCommand";
		private const string PERSONAL_MENU_EDIT_TOKENS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.PersonalMenuViewEditCurrentUserAccessTokensCommand";
		private const string SYSTEM_SETTINGS_MENU_TASKMANAGER_COMMAND = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands.SystemSettingsMenuCommandsShowTasksCommand";
		private const string PROJECT_SETTINGS_MENU_TASKMANAGER_COMMAND = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands.ProjectSettingsMenuCommandsShowTasksCommand";
		private const string ORGANIZATION_SETTINGS_MENU_TASKMANAGER_COMMAND = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands.OrganizationSettingsMenuCommandsShowTasksCommand";
		private const string PROJECT_SETTINGS_MENU_SHOW_RESTAPI_CONFIGURATION_COMMAND = "Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands.ProjectSettingsMenuCommandsShowRestApiConfigurationsCommand";
		private const string PROJECT_SETTINGS_MENU_SHOW_GIT_CONFIGURATION_COMMAND = "Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands.ProjectSettingsMenuCommandsShowGitConfigurationsCommand";
		private const string PROJECT_SETTINGS_MENU_SHOW_REMOTE_SERVICE_AUTHENTICATION_COMMAND = "Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands.ProjectSettingsMenuCommandsShowRemoteServiceAuthenticationsCommand";
		private const string PROJECT_MENU_OPEN_JIRA_RESTAPI_SYNCHRONIZATION_COMMAND = "Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands.ProjectMenuCommandsOpenRestApiSynchronizationCommand";
		private const string PROJECT_MENU_OPEN_AZURE_RESTAPI_SYNCHRONIZATION_COMMAND = "Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands.ProjectMenuCommandsOpenAzureRestApiSynchronizationCommand";
		private const string PROJECT_SETTINGS_MENU_SHOW_CONFIGURABLE_COMMANDS_COMMAND = "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands.ProjectSettingsMenuCommandsShowConfigurableCommandsCommand";
		private const string PROJECT_IMPORT_MENU_IMPORT_EXTENSIONS_COMMAND = "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands.ProjectImportMenuCommandsImportExtensionsCommand";
		private const string PROJECT_MENU_CREATE_VALUE_STREAMS_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectMenuViewCreateValueStreamsCommand";
		private const string PROJECT_IMPORT_MENU_INSTEP_BLUE_IMPORT_COMMAND = "Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels.Commands.ProjectImportMenuCommandsGetProjectFromInstepBlueCommand";
		private const string PROJECT_SETTINGS_MENU_DELETE_COMMAND = "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.ProjectSettingsMenuViewDeleteCommand";
		private const string PROJECT_IMPORT_MENU_IMPORT_PROJECTCOMPONENTS_FROM_CLOUD_STORAGE_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ProjectImportMenuCommandsImportProjectComponentsFromCloudStorageCommand";
		private const string PROJECT_REVISIONS_CREATE_REVISION_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectRevisionMenuCommandsCreateRevisionCommand";
		private const string PROJECT_REVISIONS_SHOW_HISTORY_COMMAND = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands.ProjectRevisionMenuCommandsShowHistoryCommand";
		private const string PROJECT_SETTINGS_MENU_EDIT_DUPLICATION_SETTINGS_COMMAND = "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands.ProjectSettingsMenuCommandsEditEntityDuplicationSettingsCommand";
		private const string ORGANIZATION_MENU_UPDATE_ORGANIZATION_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ReplicationOrganizationMenuCommandsUpdateTemplateVariantCommand";
		private const string ORGANIZATION_MENU_UPDATE_ORGANIZATION_FROM_TEMPLATE_COMMAND = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ReplicationOrganizationMenuCommandsUpdateVariantFromTemplateCommand";

		/// <summary>
		/// Shared instance; Convert keeps all working data in locals and parameters, so reusing it
		/// across bindings carries nothing from one call to the next.
		/// </summary>
		public static BackstageMenuCommandConverter Instance = new BackstageMenuCommandConverter();

		/// <summary>
		/// Returns a new dictionary from command key to command on each call. The as-casts are
		/// tried in a fixed order and only the first matching menu type contributes commands, so a
		/// view model deriving from two of these types is handled by the earlier branch. Within a
		/// branch, the order of AddCommand calls is the order in which keys are inserted into the
		/// result.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Created fresh on every call so bindings never share a result; an unmatched value
			// yields this empty dictionary rather than null.
			Dictionary<string, IViewModelCommand> result = new Dictionary<string, IViewModelCommand>();

			// Affichage des commandes
			ViewModel viewModel = value as ViewModel;
			// A null value, or any object that is not a ViewModel, ends here with the empty
			// dictionary.
			if (viewModel == null)
			{
				return result;
			}

			// Working set of candidate commands. AddCommand and the explicit removals below take
			// entries out of it as the chosen branch considers them, so afterwards it holds only
			// keys that branch never named or skipped behind a failed profile or stereotype test.
			Dictionary<string, IViewModelCommand> viewModelCommands = viewModel.Commands;

			PersonalMenuViewModel personalMenu = viewModel as PersonalMenuViewModel;

			if (personalMenu != null)
			{
				AddCommand(viewModel, viewModelCommands, result, PERSONAL_MENU_SHOW_WORKING_DAYS_COMMAND);

				// The employee presences entry is offered only when the profile filter reports the
				// hourly rate view data type as available; otherwise its key is not touched and
				// stays in the command dictionary.
				if (ProfileCommandFilter.IsAvailableInProfile("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.HourlyRateViewData"))
				{
					AddCommand(viewModel, viewModelCommands, result, PERSONAL_MENU_EMPLOYEEPRESENCES_COMMAND);
				}

				AddCommand(viewModel, viewModelCommands, result, PERSONAL_MENU_EDITUSER_COMMAND);
				AddCommand(viewModel, viewModelCommands, result, PERSONAL_MENU_EDIT_TOKENS_COMMAND);
				AddCommand(viewModel, viewModelCommands, result, PERSONAL_MENU_NOTIFICATIONSETTINGS_COMMAND);
				AddCommand(viewModel, viewModelCommands, result, PERSONAL_MENU_STARTUPSETTINGS_COMMAND);
			}
			else
			{
				// The create menu offers its nine entries under bare keys; any entry whose key is
				// missing or whose command is not visible is just omitted.
				CreateMenuViewModel createMenu = viewModel as CreateMenuViewModel;
				if (createMenu != null)
				{
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_ORGANIZATION_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_PROJECT_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_PROGRAM_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_PORTFOLIO_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_IMPORT_PROJECT_TEMPLATE_FROM_CLOUD_STORAGE_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_IMPORT_TUTORIAL_FROM_CLOUD_STORAGE_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_WEB_DEMO_AREA_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_NONWORKINGDAY_COMMAND);
					AddCommand(viewModel, viewModelCommands, result, CREATE_MENU_CREATE_REGION_COMMAND);
				}
				else
				{
					OrganizationMenuViewModel organizationMenu = viewModel as OrganizationMenuViewModel;
					if (organizationMenu != null)
					{
						// Organization menu entries use bare keys, unlike the project menu, which
						// suffixes most of its keys with the stereotype hierarchy.
						AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_EDIT_COMMAND);
						AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_SHOW_USERS_COMMAND);
						AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_EDIT_RIGHTS_COMMAND);
						AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_EDIT_GUIDELINE_COMMAND);
					}
					else
					{
						var organizationSettingsMenu = viewModel as OrganizationSettingsMenuViewModel;
						if (organizationSettingsMenu != null)
						{
							// Task manager and delete are offered for every organization kind; the
							// configuration and update entries between them depend on kind and
							// owner.
							AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_SETTINGS_MENU_TASKMANAGER_COMMAND);
							// Requires the settings menu's parent to be an
							// OrganizationMenuViewModel, because the as-cast result is
							// dereferenced directly. Outcomes: a template with an owner gets
							// configuration plus both update commands; a template without an owner
							// gets configuration only; a non-template with an owner gets only
							// ORGANIZATION_MENU_UPDATE_ORGANIZATION_FROM_TEMPLATE_COMMAND; a
							// non-template without an owner gets none of the three.
							if ((organizationSettingsMenu.ParentViewModel as OrganizationMenuViewModel).OrganizationKind == OrganizationKind.TemplateOrganization)
							{
								AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_EDIT_CONFIGURATION_COMMAND);
								if (viewModel.OwnerEntityId == null)
								{
									// Removing instead of skipping leaves the command dictionary
									// in the same state AddCommand would leave it in for a
									// rejected command.
									RemoveApplicationMenuCommand(viewModelCommands, ORGANIZATION_MENU_UPDATE_ORGANIZATION_FROM_TEMPLATE_COMMAND);
									RemoveApplicationMenuCommand(viewModelCommands, ORGANIZATION_MENU_UPDATE_ORGANIZATION_COMMAND);
								}
								else
								{
									AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_UPDATE_ORGANIZATION_FROM_TEMPLATE_COMMAND);
									AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_UPDATE_ORGANIZATION_COMMAND);
								}
							}
							else
							{
								RemoveApplicationMenuCommand(viewModelCommands, ORGANIZATION_MENU_EDIT_CONFIGURATION_COMMAND);
								if (viewModel.OwnerEntityId == null)
								{
									RemoveApplicationMenuCommand(viewModelCommands, ORGANIZATION_MENU_UPDATE_ORGANIZATION_FROM_TEMPLATE_COMMAND);
									RemoveApplicationMenuCommand(viewModelCommands, ORGANIZATION_MENU_UPDATE_ORGANIZATION_COMMAND);
								}
								else
								{
									AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_MENU_UPDATE_ORGANIZATION_FROM_TEMPLATE_COMMAND);
									RemoveApplicationMenuCommand(viewModelCommands, ORGANIZATION_MENU_UPDATE_ORGANIZATION_COMMAND);
								}
							}
							AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_SETTINGS_MENU_DELETE_COMMAND);
						}
						else
						{
							var organizationImportMenu = viewModel as OrganizationImportMenuViewModel; 
							if (organizationImportMenu != null)
							{
							}
							else
							{
								var organizationExportMenu = viewModel as OrganizationExportMenuViewModel;
								if (organizationExportMenu != null)
								{
									// The export menu offers a single bare-keyed export entry.
									AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_EXPORT_MENU_EXPORT_COMMAND);
								}
								else
								{
									var organizationShareMenu = viewModel as OrganizationShareMenuViewModel;
									if (organizationShareMenu != null)
									{
										// Share entries are added in the order hyperlink, link
										// file, link mail, which is also their insertion order in
										// the result.
										AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_SHARE_MENU_CREATE_HYPERLINK_COMMAND);
										AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_SHARE_MENU_CREATE_LINKFILE_COMMAND);
										AddCommand(viewModel, viewModelCommands, result, ORGANIZATION_SHARE_MENU_CREATE_LINKMAIL_COMMAND);
									}
									else
									{
										var projectMenu = viewModel as ProjectMenuViewModel;
										if (projectMenu != null)
										{
											// Project-level entries are keyed by type name plus an
											// underscore and the menu's stereotype hierarchy. For
											// example, PROJECT_MENU_EDIT_COMMAND with a hierarchy
											// of "H" is looked up as the constant's text followed
											// by "_H", so a command registered under the bare type
											// name would not match.
											AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_MENU_EDIT_COMMAND, projectMenu.StereoTypeHierarchyToLocalize));
											AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_MENU_SHOW_PROJECT_USERS_COMMAND, projectMenu.StereoTypeHierarchyToLocalize));
											AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_MENU_EDIT_RIGHTS_COMMAND, projectMenu.StereoTypeHierarchyToLocalize));
											AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_MENU_SHOW_WORKING_DAYS_COMMAND, projectMenu.StereoTypeHierarchyToLocalize));
											AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_MENU_SHOW_MAILBOX_COMMAND, projectMenu.StereoTypeHierarchyToLocalize));

											// Value stream entries use bare keys and appear only
											// when the cached stereotype hierarchy of the menu's
											// entity contains the exact element Portfolio.
											if (IsOfStereoType(viewModel, "Portfolio"))
											{
												AddCommand(viewModel, viewModelCommands, result, PROJECT_MENU_CREATE_VALUE_STREAMS_COMMAND);
												AddCommand(viewModel, viewModelCommands, result, PROJECT_MENU_SHOW_VALUE_STREAMS_COMMAND);
											}

											// Both synchronization entries use bare keys, unlike
											// the suffixed entries around them.
											AddCommand(viewModel, viewModelCommands, result, PROJECT_MENU_OPEN_AZURE_RESTAPI_SYNCHRONIZATION_COMMAND);

											AddCommand(viewModel, viewModelCommands, result, PROJECT_MENU_OPEN_JIRA_RESTAPI_SYNCHRONIZATION_COMMAND);

											AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_MENU_EDIT_GUIDELINE_COMMAND, projectMenu.StereoTypeHierarchyToLocalize));
										}
										else
										{
											// Casts value rather than viewModel; both refer to the
											// same object, so the result is the same.
											ProjectSettingsMenuViewModel projectSettingsMenu = value as ProjectSettingsMenuViewModel;

											if (projectSettingsMenu != null)
											{
												// The parent must be a ProjectMenuViewModel, since
												// its hierarchy and ProjectKind are read below
												// without a null check.
												ProjectMenuViewModel projectMenuViewModel = projectSettingsMenu.ParentViewModel as ProjectMenuViewModel;

												AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_SHOW_RESTAPI_CONFIGURATION_COMMAND);
												AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_SETTINGS_MENU_CONFIGURE_MAILBOX_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
												AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_SHOW_GIT_CONFIGURATION_COMMAND);
												AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_TASKMANAGER_COMMAND);
												AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_SHOW_CONFIGURABLE_COMMANDS_COMMAND);
												AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_SHOW_REMOTE_SERVICE_AUTHENTICATION_COMMAND);

												// Duplication settings are offered only when the
												// profile reports the duplication settings dialog
												// data type as available; otherwise the key stays
												// untouched.
												if (ProfileCommandFilter.IsAvailableInProfile("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.EntityDuplicationSettingsDialogData"))
												{
													AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_EDIT_DUPLICATION_SETTINGS_COMMAND);
												}

												// PROJECT_SETTINGS_MENU_UPDATE_PROJECT_FROM_VARIANT_COMMAND
												// is offered for every project kind under a bare
												// key, while the suffixed update-variant entry is
												// offered only for template projects. For other
												// kinds the suffixed key is removed instead.
												if (projectMenuViewModel.ProjectKind == ProjectKind.TemplateProject)
												{
													AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_UPDATE_PROJECT_FROM_VARIANT_COMMAND);
													AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_SETTINGS_MENU_UPDATE_VARIANT_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
												}
												else
												{
													AddCommand(viewModel, viewModelCommands, result, PROJECT_SETTINGS_MENU_UPDATE_PROJECT_FROM_VARIANT_COMMAND);
													// Same effect as RemoveApplicationMenuCommand,
													// applied to the stereotype-suffixed key.
													if (viewModelCommands.ContainsKey(BuildCommandName(PROJECT_SETTINGS_MENU_UPDATE_VARIANT_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize)))
													{
														viewModelCommands.Remove(BuildCommandName(PROJECT_SETTINGS_MENU_UPDATE_VARIANT_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
													}
												}
												// The configuration entry exists only for template
												// projects; for any other kind its bare key is
												// dropped from the command dictionary.
												if (projectMenuViewModel.ProjectKind == ProjectKind.TemplateProject)
												{
													AddCommand(viewModel, viewModelCommands, result, PROJECT_MENU_EDIT_CONFIGURATION_COMMAND);
												}
												else if (viewModelCommands.ContainsKey(PROJECT_MENU_EDIT_CONFIGURATION_COMMAND))
												{
													viewModelCommands.Remove(PROJECT_MENU_EDIT_CONFIGURATION_COMMAND);
												}
												// Delete is added last and suffixed, so it is looked
												// up per stereotype like the other project-specific
												// entries.
												AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_SETTINGS_MENU_DELETE_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
											}
											else
											{
												ProjectImportMenuViewModel projectImportMenu = value as ProjectImportMenuViewModel;
												if (projectImportMenu != null)
												{
													// As in the settings branch, the parent must be a
													// ProjectMenuViewModel because its hierarchy is read
													// directly.
													ProjectMenuViewModel projectMenuViewModel = (projectImportMenu.ParentViewModel as ProjectMenuViewModel);

													AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_IMPORT_MENU_IMPORT_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
													AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_IMPORT_MENU_DERIVE_REQ_FROM_PROJECT_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
													AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_IMPORT_MENU_IMPORT_REQIF_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
													AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_IMPORT_MENU_IMPORT_PROJECTCOMPONENTS_FROM_CLOUD_STORAGE_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
													AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_IMPORT_MENU_IMPORT_EXTENSIONS_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));

													// The last import entry uses a bare key, so it is
													// looked up the same way for every stereotype.
													AddCommand(viewModel, viewModelCommands, result, PROJECT_IMPORT_MENU_INSTEP_BLUE_IMPORT_COMMAND);
												}
												else
												{
													ProjectExportMenuViewModel projectExportMenu = value as ProjectExportMenuViewModel;
													if (projectExportMenu != null)
													{
														ProjectMenuViewModel projectMenuViewModel = (projectExportMenu.ParentViewModel as ProjectMenuViewModel);

														// The project export entry is suffixed, but the
														// ReqIf export entry that follows uses a bare key.
														AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_EXPORT_MENU_EXPORT_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
														AddCommand(viewModel, viewModelCommands, result, PROJECT_EXPORT_MENU_EXPORT_REQIF_COMMAND);
													}
													else
													{
														ProjectShareMenuViewModel projectShareMenu = value as ProjectShareMenuViewModel;
														if (projectShareMenu != null)
														{
															ProjectMenuViewModel projectMenuViewModel = (projectShareMenu.ParentViewModel as ProjectMenuViewModel);

															// The parent must be a ProjectMenuViewModel; all
															// three share entries are suffixed with its
															// stereotype hierarchy.
															AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_SHARE_MENU_CREATE_HYPERLINK_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
															AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_SHARE_MENU_CREATE_LINKFILE_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
															AddCommand(viewModel, viewModelCommands, result, BuildCommandName(PROJECT_SHARE_MENU_CREATE_LINKMAIL_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize));
														}
														else
														{
															// Uses type tests instead of as-casts because these
															// two branches read no members of the matched type.
															if (value is SystemMenuViewModel)
															{
																AddCommand(viewModel, viewModelCommands, result, SYSTEM_MENU_DATABASEUSERS_COMMAND);

																// Cost centers follow the same profile rule as
																// employee presences in the personal menu.
																if (ProfileCommandFilter.IsAvailableInProfile("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.HourlyRateViewData"))
																{
																	AddCommand(viewModel, viewModelCommands, result, SYSTEM_MENU_COSTCENTERS_COMMAND);
																}
															}
															else if (value is SystemSettingsMenuViewModel)
															{
																AddCommand(viewModel, viewModelCommands, result, SYSTEM_SETTINGS_MENU_COMMONSETTINGS_COMMAND);
																AddCommand(viewModel, viewModelCommands, result, SYSTEM_SETTINGS_MENU_LICENSEMANAGEMENT_COMMAND);
																AddCommand(viewModel, viewModelCommands, result, SYSTEM_SETTINGS_MENU_TASKMANAGER_COMMAND);
															}
															else
															{
																// A value matching none of the checked types falls
																// through this last test and is returned with the
																// empty result.
																var projectRevisionsMenu = value as ProjectRevisionMenuViewModel;

																if (projectRevisionsMenu != null)
																{
																	var projectMenuViewModel = (projectRevisionsMenu.ParentViewModel as ProjectMenuViewModel);

																	// Both names carry the parent project menu's
																	// stereotype suffix; the parent must again be a
																	// ProjectMenuViewModel.
																	var commandName1 = BuildCommandName(PROJECT_REVISIONS_CREATE_REVISION_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize);
																	var commandName2 = BuildCommandName(PROJECT_REVISIONS_SHOW_HISTORY_COMMAND, projectMenuViewModel.StereoTypeHierarchyToLocalize);

																	AddCommand(viewModel, viewModelCommands, result, commandName1);
																	AddCommand(viewModel, viewModelCommands, result, commandName2);
																}
															}
														}
													}
												}

											}
										}
									}
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns false when the view model, its entity id or its stereotype id is missing, or
		/// when the cache returns null for that id. Otherwise the hierarchy string is split on '|'
		/// and must contain stereoTypeName as a whole, case-sensitive element. For example,
		/// "Project|Portfolio" with "Portfolio" gives true, while an element "Portfolios" would not
		/// match.
		/// </summary>
		private bool IsOfStereoType(ViewModel viewModel, string stereoTypeName)
		{
			if (viewModel == null || viewModel.EntityId == null || string.IsNullOrEmpty(viewModel.EntityId.StereoTypeId))
			{
				return false;
			}

			string stereoTypes = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(viewModel.EntityId.StereoTypeId);

			if (stereoTypes == null)
			{
				return false;
			}

			return stereoTypes.Split('|').Contains(stereoTypeName);
		}

		/// <summary>
		/// Joins the two parts with an underscore, for example "A" and "B" become "A_B". A null
		/// stereoTypeName is formatted as empty by string.Format, which gives "A_".
		/// </summary>
		private string BuildCommandName(string commandTypeName, string stereoTypeName)
		{
			return string.Format("{0}_{1}", commandTypeName, stereoTypeName);
		}

		/// <summary>
		/// A missing key is a no-op. When the key exists, the command is copied into commands only
		/// if it reports itself visible for contextViewModel and the rights check agrees, and the
		/// key is removed from viewModelCommands whether or not it was copied. That removal also
		/// keeps commands.Add from throwing on a duplicate: a second call with the same name finds
		/// nothing to add.
		/// </summary>
		private static void AddCommand(ViewModel contextViewModel, Dictionary<string, IViewModelCommand> viewModelCommands, Dictionary<string, IViewModelCommand> commands, string commandFullname)
		{			
			if (viewModelCommands.ContainsKey(commandFullname))
			{
				IViewModelCommand commandToAdd = viewModelCommands[commandFullname];
				// Because && short-circuits, the workspace admin check and the rights check run
				// only for commands that are visible.
				if (commandToAdd.IsVisible(contextViewModel) && HasUserRightsToExecuteCommand(contextViewModel.EntityId, commandToAdd, WorkspaceService.CurrentUserIsAdminInContext()))
				{
					commands.Add(commandFullname, commandToAdd);
				}
				viewModelCommands.Remove(commandFullname);
			}
		}

		private static bool HasUserRightsToExecuteCommand(EntityId commandContextEntityId, IViewModelCommand commandToCheck, bool isUserAdministrator)
		{
			return true;
		}

		/// <summary>
		/// Drops a key without considering its command for the result; an absent key is ignored.
		/// </summary>
		private static void RemoveApplicationMenuCommand(Dictionary<string, IViewModelCommand> viewModelCommands, string commandName)
		{
			if (viewModelCommands.ContainsKey(commandName))
			{
				viewModelCommands.Remove(commandName);
			}
		}

		/// <summary>
		/// The conversion is one-way; a binding that tries to write back receives
		/// NotSupportedException.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
