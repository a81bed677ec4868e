/*
 * Keeps per-user memory for target-selection dialogs and serves those dialogs with prefilled data,
 * entered through ExecuteCommand, which routes an operation id to one handler. Query handlers
 * build a dialog view data, look up the current user's SelectTargetSettings or
 * SelectTargetAndStereoTypeSettings by setting key and by Project/Organization scope, turn the
 * stored '|'-separated UUID list into target rows, and preselect the first one. Update handlers
 * find or create the same settings record and push the chosen UUID onto that list, which keeps at
 * most five entries. The record key from GetSettingName and the project/organization scope must be
 * worked out the same way on the update side and the query side, or a saved choice is never found
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices;

public class SettingService : IModelService
{
	/// <summary>
	/// Shared by all instances; used only to log save failures as warnings so that they do not
	/// reach the caller.
	/// </summary>
	private static readonly ILog _logger = LogManager.GetLogger(typeof(SettingService));

	/// <summary>
	/// Every handler takes the same five arguments and returns a ViewData, or null when there is
	/// nothing to send back. Adding an operation means adding another string comparison here.
	/// </summary>
	public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		if (!(operationId == "SaveSettings"))
		{
			if (!(operationId == "UpdateSelectTargetSettings"))
			{
				if (!(operationId == "QuerySelectTargetWithSettings"))
				{
					if (!(operationId == "UpdateSelectTargetAndStereoTypeSettings"))
					{
						if (!(operationId == "QuerySelectTargetAndStereoTypeSettings"))
						{
							if (!(operationId == "QuerySelectTargetStereoTypesForContext"))
							{
								if (!(operationId == "UpdateBackstageSettings"))
								{
									if (!(operationId == "SaveSettingsAndQueryResult"))
									{
										if (!(operationId == "QuerySelectActivityPortTargetWithSettings"))
										{
											// Operation ids are matched exactly and are
											// case-sensitive; any other id fails loudly instead of
											// returning null.
											throw new Exception($"Unknown operation id: {operationId}");
										}
										return QuerySelectActivityPortTargetWithSettings(session, contextEntity, inputViewDatas, filter);
									}
									return SaveSettingsAndQueryResult(session, contextEntity, inputViewDatas, filter);
								}
								return UpdateBackstageSettings(session, contextEntity, inputViewDatas, filter);
							}
							return QuerySelectTargetStereoTypesForContext(session, contextEntity, inputViewDatas, filter);
						}
						return QuerySelectTargetAndStereoTypeSettings(session, contextEntity, inputViewDatas, filter);
					}
					return UpdateSelectTargetAndStereoTypeSettings(session, contextEntity, inputViewDatas, filter);
				}
				return QuerySelectTargetWithSettings(session, contextEntity, inputViewDatas, filter);
			}
			return UpdateSelectTargetSettings(session, contextEntity, inputViewDatas, filter);
		}
		return SaveSettings(session, contextEntity, inputViewDatas, filter);
	}

	/// <summary>
	/// Saves each view data on its own and always returns null, so callers get no result or error
	/// back.
	/// </summary>
	public ViewData SaveSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		foreach (ViewData inputViewData in inputViewDatas)
		{
			// The try is inside the loop, so one item that fails is logged and skipped and the
			// rest of the batch is still saved.
			try
			{
				// A view data without an EntityId is new. It is inserted only when its owner id is
				// set and still resolves to an entity. Otherwise it is dropped without a log
				// entry.
				if (inputViewData.EntityId == null)
				{
					if (inputViewData.OwnerEntityId != null && EntityService.QueryEntity(session, inputViewData.OwnerEntityId) != null)
					{
						ViewDataServiceFactory.InsertViewData(session, inputViewData);
					}
				}
				else
				{
					ViewDataServiceFactory.UpdateViewData(session, inputViewData);
				}
			}
			catch (Exception exception)
			{
				_logger.Warn(exception.Message, exception);
			}
		}
		return null;
	}

	/// <summary>
	/// Does the same as SaveSettings but only for the first input view data. It then reads the
	/// saved entity back, so the caller gets the stored state and not its own input echoed.
	/// </summary>
	public ViewData SaveSettingsAndQueryResult(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		ViewData viewData = inputViewDatas.FirstOrDefault();
		if (viewData == null)
		{
			// An empty input gives null and nothing is saved.
			return null;
		}
		try
		{
			EntityId entityId = viewData.EntityId;
			if (entityId == null)
			{
				if (viewData.OwnerEntityId != null && EntityService.QueryEntity(session, viewData.OwnerEntityId) != null)
				{
					// For an insert, the id that InsertViewData returns becomes the id to read
					// back. If the owner is missing, entityId stays null and the method falls
					// through to null.
					entityId = ViewDataServiceFactory.InsertViewData(session, viewData);
				}
			}
			else
			{
				ViewDataServiceFactory.UpdateViewData(session, viewData);
			}
			if (entityId != null)
			{
				// The new view data is queried with the same ViewDataTypeId as the input, so the
				// result has the same shape the caller sent.
				return ViewDataServiceFactory.QueryViewData(session, viewData.ViewDataId.ViewDataTypeId, EntityService.QueryEntity(session, entityId));
			}
		}
		catch (Exception exception)
		{
			_logger.Warn(exception.Message, exception);
		}
		return null;
	}

	/// <summary>
	/// Tries the plain target dialog first and then the activity-port dialog. Each counts only if
	/// it carries a non-blank SettingName, because that name is the key of the stored record.
	/// </summary>
	public ViewData UpdateSelectTargetSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		SelectTargetDialogData selectTargetDialogData = inputViewDatas.OfType<SelectTargetDialogData>().FirstOrDefault();
		if (selectTargetDialogData != null && !string.IsNullOrWhiteSpace(selectTargetDialogData.SettingName))
		{
			return UpdateSelectTargetSettings(session, selectTargetDialogData.SettingName, selectTargetDialogData.SelectedTargetId, selectTargetDialogData.IsOpenDialogSelectable, selectTargetDialogData.IsOpenDialog);
		}
		SelectActivityPortTargetDialogData selectActivityPortTargetDialogData = inputViewDatas.OfType<SelectActivityPortTargetDialogData>().FirstOrDefault();
		if (selectActivityPortTargetDialogData != null && !string.IsNullOrWhiteSpace(selectActivityPortTargetDialogData.SettingName))
		{
			// The dialog flags are left out here, so isOpenDialogSelectable defaults to false and
			// this path never changes IsNotOpenDialog.
			return UpdateSelectTargetSettings(session, selectActivityPortTargetDialogData.SettingName, selectActivityPortTargetDialogData.SelectedTargetId);
		}
		return null;
	}

	/// <summary>
	/// Records selectedTargetId as the most recent choice for settingKey, in the current user's
	/// record scoped to the session's project and organization. It creates the record on first use.
	/// Always returns null.
	/// </summary>
	public ViewData UpdateSelectTargetSettings(RiaSession session, string settingKey, EntityId selectedTargetId, bool isOpenDialogSelectable = false, bool isOpenDialog = false)
	{
		Project currentProject = session.GetProjectOrDefault();
		Organization currentOrganization = session.GetOrganizationOrDefault();
		DatabaseUser databaseUser = session.GetDatabaseUser();
		// A record matches only when both Project and Organization equal the session's values. Two
		// nulls also count as equal, so organization-level and project-level settings with the
		// same key are kept apart.
		SelectTargetSettings selectTargetSettings = databaseUser.GetSelectTargetSettings(session).Where((SelectTargetSettings s) => s.Project == currentProject && s.Organization == currentOrganization).FirstOrDefault((SelectTargetSettings s) => s.SettingKey == settingKey);
		if (selectTargetSettings == null)
		{
			selectTargetSettings = new SelectTargetSettings(session)
			{
				Name = string.Empty,
				StereoType = session.GetGlobalStereoTypeByType(typeof(SelectTargetSettings)),
				SettingKey = settingKey,
				DatabaseUser = databaseUser
			};
			if (currentProject != null)
			{
				selectTargetSettings.Project = currentProject;
			}
			if (currentOrganization != null)
			{
				selectTargetSettings.Organization = currentOrganization;
			}
		}
		// The target is stored by element UUID rather than by EntityId. selectedTargetId must
		// resolve to an element, or the call fails before anything is saved.
		string item = session.QueryEntity<IElement>(selectedTargetId).Uuid.ToString();
		// Blank segments and duplicates are dropped, so a damaged or empty stored string becomes
		// an empty list.
		List<string> list = ((!string.IsNullOrWhiteSpace(selectTargetSettings.SettingElementUuids)) ? (from s in selectTargetSettings.SettingElementUuids.Split('|')
			where !string.IsNullOrWhiteSpace(s)
			select s).Distinct().ToList() : new List<string>());
		// Removing the item and then appending it moves an existing choice to the end. The end of
		// the list always holds the most recent choice.
		if (list.Contains(item))
		{
			list.Remove(item);
		}
		list.Add(item);
		// Keeps only the last five UUIDs. Example: stored "a|b|c|d|e" and new pick "f" give six
		// items, so one is skipped and the result is "b|c|d|e|f". A repeat pick of "b" on the same
		// stored list gives "a|c|d|e|b". Aggregate never sees an empty list, because the new item
		// was just added.
		selectTargetSettings.SettingElementUuids = list.Skip((list.Count > 5) ? (list.Count - 5) : 0).Take(5).Aggregate((string p, string n) => p + "|" + n);
		// The open-dialog preference is written only when the dialog offered that choice.
		// Otherwise the stored value is kept.
		if (isOpenDialogSelectable)
		{
			selectTargetSettings.IsNotOpenDialog = !isOpenDialog;
		}
		session.SaveOrUpdate(selectTargetSettings);
		return null;
	}

	/// <summary>
	/// Builds the target dialog for contextEntity. It fills in the remembered targets that belong
	/// to the session context, appends the context's owning package as a candidate, and preselects
	/// the first row.
	/// </summary>
	public ViewData QuerySelectTargetWithSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		// The session context, which may be null. It filters remembered targets and decides
		// whether the owner candidate is offered. It can differ from the context of contextEntity.
		IElement contextOrDefault = session.GetContextOrDefault();
		IElement iElement = CastContextAsIElement(contextEntity);
		if (iElement == null)
		{
			throw new ArgumentException("Context entity is not element.", "contextEntity");
		}
		SelectTargetDialogData selectTargetDialogData = ViewDataServiceFactory.QueryViewData<SelectTargetDialogData>(session, contextEntity);
		selectTargetDialogData.SettingName = GetSettingName(session, iElement, inputViewDatas);
		Project currentProject = session.GetProjectOrDefault();
		Organization currentOrganization = session.GetOrganizationOrDefault();
		SelectTargetSettings selectTargetSettings = session.GetDatabaseUser().GetSelectTargetSettings(session).Where((SelectTargetSettings s) => s.Project == currentProject && s.Organization == currentOrganization).FirstOrDefault((SelectTargetSettings s) => s.SettingKey == selectTargetDialogData.SettingName);
		if (selectTargetSettings != null)
		{
			if (selectTargetSettings.SettingElementUuids.Length > 0)
			{
				List<SelectTargetDialogSettingElementViewData> targetSettingElements = GetTargetSettingElements(session, selectTargetSettings.SettingElementUuids, contextOrDefault, IsMultiProjectTargetSelectable(inputViewDatas));
				selectTargetDialogData.SettingElementViews = new ViewDataCollection<SelectTargetDialogSettingElementViewData>(targetSettingElements);
			}
			selectTargetDialogData.IsOpenDialog = !selectTargetSettings.IsNotOpenDialog;
		}
		// The candidate owner is the nearest package above the element, or its direct owner when
		// no package is found. If that owner is a Project and the element is itself a package, the
		// element is offered instead.
		IElement iElement2 = GetClosestOwnerPackage(iElement) ?? iElement.Owner;
		if (iElement2 is Project && iElement is IPackage)
		{
			iElement2 = iElement;
		}
		EntityId ownerEntityId = EntityService.GetEntityId(session, iElement2);
		if (!selectTargetDialogData.SettingElementViews.Items.Any((SelectTargetDialogSettingElementViewData se) => se.TargetId.EqualsIgnoreVersion(ownerEntityId)) && FilterService.GetItems(session, new IElement[1] { iElement2 }, "*", filter).Any())
		{
			IElement elementContext = iElement2.GetElementContext(session);
			if (contextOrDefault == elementContext)
			{
				SelectTargetDialogSettingElementViewData item = new SelectTargetDialogSettingElementViewData
				{
					TargetId = ownerEntityId,
					TargetName = iElement2.Name,
					TargetContextName = elementContext.Name
				};
				selectTargetDialogData.SettingElementViews.Items.Add(item);
			}
		}
		// With no rows at all, SelectedTargetId keeps whatever value QueryViewData gave it.
		if (selectTargetDialogData.SettingElementViews.Items.Any())
		{
			selectTargetDialogData.SelectedTargetId = selectTargetDialogData.SettingElementViews.Items.First().TargetId;
		}
		return selectTargetDialogData;
	}

	/// <summary>
	/// Accepts either a bare element or an AbstractDomainEntityWrapper around one. Anything else,
	/// including null, gives null, which callers turn into an ArgumentException.
	/// </summary>
	public IElement CastContextAsIElement(object contextEntity)
	{
		IElement result;
		if (contextEntity is AbstractDomainEntityWrapper)
		{
			result = (contextEntity as AbstractDomainEntityWrapper).GetInstance() as IElement;
		}
		else
		{
			result = contextEntity as IElement;
		}
		return result;
	}

	/// <summary>
	/// Finds the key under which settings are stored. It is the non-empty Name of a
	/// SelectTargetAndStereoTypeSettingViewData in the input when there is one. Otherwise it is the
	/// context element's EntityTypeId, so dialogs opened on elements of the same type share one
	/// memory.
	/// </summary>
	public string GetSettingName(RiaSession session, IElement contextAsEntity, IEnumerable<ViewData> inputViewDatas)
	{
		if (inputViewDatas == null)
		{
			return session.GetEntityId(contextAsEntity).EntityTypeId;
		}
		if (inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault() != null)
		{
			SelectTargetAndStereoTypeSettingViewData selectTargetAndStereoTypeSettingViewData = inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault();
			if (selectTargetAndStereoTypeSettingViewData == null || string.IsNullOrEmpty(selectTargetAndStereoTypeSettingViewData.Name))
			{
				return session.GetEntityId(contextAsEntity).EntityTypeId;
			}
			return selectTargetAndStereoTypeSettingViewData.Name;
		}
		if (inputViewDatas.OfType<SelectTargetSettingViewData>().FirstOrDefault() != null)
		{
			SelectTargetAndStereoTypeSettingViewData selectTargetAndStereoTypeSettingViewData2 = inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault();
			if (selectTargetAndStereoTypeSettingViewData2 == null || string.IsNullOrEmpty(selectTargetAndStereoTypeSettingViewData2.Name))
			{
				return session.GetEntityId(contextAsEntity).EntityTypeId;
			}
			return selectTargetAndStereoTypeSettingViewData2.Name;
		}
		return session.GetEntityId(contextAsEntity).EntityTypeId;
	}

	/// <summary>
	/// False when there is no input or no SelectTargetAndStereoTypeSettingViewData. The same
	/// null-tolerant pattern is used by the two flag readers that follow.
	/// </summary>
	public bool IsStereoTypeSelectable(IEnumerable<ViewData> inputViewDatas)
	{
		if (inputViewDatas == null)
		{
			return false;
		}
		return inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault()?.IsStereoTypeSelectable ?? false;
	}

	public bool IsIgnoreRequirementDoublesSelectable(IEnumerable<ViewData> inputViewDatas)
	{
		if (inputViewDatas == null)
		{
			return false;
		}
		return inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault()?.IsIgnoreRequirementDoublesSelectable ?? false;
	}

	/// <summary>
	/// Reference targets count as selectable whenever the input holds a
	/// SelectTargetAndStereoTypeSettingViewData, whatever its content.
	/// </summary>
	public bool IsReferenceTargetSelectable(IEnumerable<ViewData> inputViewDatas)
	{
		if (inputViewDatas == null)
		{
			return false;
		}
		if (inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault() != null)
		{
			return true;
		}
		return false;
	}

	public bool IsMultiProjectTargetSelectable(IEnumerable<ViewData> inputViewDatas)
	{
		if (inputViewDatas == null)
		{
			return false;
		}
		return inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault()?.IsMultiProjectTargetSelectable ?? false;
	}

	/// <summary>
	/// Picks the stereotype whose available subtypes the dialog lists. It takes the
	/// ContextStereoTypeName from the setting view data, then from the dialog data, and resolves it
	/// globally. It falls back to the context element's own stereotype when no name is given, the
	/// lookup throws or it returns null.
	/// </summary>
	public IStereoType GetSettingStereoType(RiaSession session, IElement contextAsEntity, IEnumerable<ViewData> inputViewDatas)
	{
		if (inputViewDatas == null)
		{
			return contextAsEntity.StereoType;
		}
		string text = null;
		SelectTargetAndStereoTypeSettingViewData selectTargetAndStereoTypeSettingViewData = inputViewDatas.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault();
		if (selectTargetAndStereoTypeSettingViewData != null)
		{
			text = selectTargetAndStereoTypeSettingViewData.ContextStereoTypeName;
		}
		// A blank name on the setting view data counts as missing, so the dialog data's name is
		// tried next.
		if (string.IsNullOrWhiteSpace(text))
		{
			SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
			if (selectTargetAndStereoTypeDialogData != null)
			{
				text = selectTargetAndStereoTypeDialogData.ContextStereoTypeName;
			}
		}
		if (!string.IsNullOrEmpty(text))
		{
			IStereoType iStereoType;
			try
			{
				iStereoType = session.GetGlobalStereoTypeByName(text);
			}
			catch
			{
				return contextAsEntity.StereoType;
			}
			if (iStereoType != null)
			{
				return iStereoType;
			}
		}
		return contextAsEntity.StereoType;
	}

	/// <summary>
	/// Walks up the Owner chain and returns the first owner that is an IPackage. It never returns
	/// the element itself. It returns null for a null element or when the chain ends without a
	/// package.
	/// </summary>
	public IElement GetClosestOwnerPackage(IElement contextAsEntity)
	{
		if (contextAsEntity == null || contextAsEntity.Owner == null)
		{
			return null;
		}
		if (contextAsEntity.Owner is IPackage)
		{
			return contextAsEntity.Owner;
		}
		return GetClosestOwnerPackage(contextAsEntity.Owner);
	}

	/// <summary>
	/// Saves the choices from the target-and-stereotype dialog. It needs dialog data with a
	/// non-blank SettingName and silently returns null without it.
	/// </summary>
	public ViewData UpdateSelectTargetAndStereoTypeSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
		if (selectTargetAndStereoTypeDialogData == null || string.IsNullOrWhiteSpace(selectTargetAndStereoTypeDialogData.SettingName))
		{
			return null;
		}
		string text = string.Empty;
		if (selectTargetAndStereoTypeDialogData.SelectedStereoTypeId != null)
		{
			// The chosen stereotype is stored as its hierarchy string, not by id. The query side
			// later resolves it by name within the target's context.
			text = session.QueryEntity<IStereoType>(selectTargetAndStereoTypeDialogData.SelectedStereoTypeId).GetStereoTypeHierarchy(session);
		}
		// When stereotypes are selectable and a target was picked, the scope comes from that
		// target. Otherwise it comes from the dialog's own entity. This mirrors how the query side
		// derives its scope, so both look up the same record.
		EntityId entityId = ((!selectTargetAndStereoTypeDialogData.IsStereoTypeSelectable || selectTargetAndStereoTypeDialogData.SelectedTargetId == null) ? selectTargetAndStereoTypeDialogData.EntityId : selectTargetAndStereoTypeDialogData.SelectedTargetId);
		IElement iElement;
		if (entityId != null)
		{
			iElement = (EntityService.QueryEntity(session, entityId).CastToIElement().GetElementContext(session));
			session.GetElementContext<object>(EntityService.GetEntityId(session, iElement));
		}
		else
		{
			// With no entity to derive a context from, the session's current context scopes the
			// record.
			iElement = session.GetContext();
		}
		return UpdateSelectTargetAndStereoTypeSettings(session, iElement, selectTargetAndStereoTypeDialogData, text);
	}

	/// <summary>
	/// Finds or creates the user's record for the dialog's SettingName, scoped by settingContext.
	/// It copies the dialog's choices across and saves it. Always returns null.
	/// </summary>
	private ViewData UpdateSelectTargetAndStereoTypeSettings(RiaSession session, IElement settingContext, SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialog, string selectedStereoTypeHierarchy)
	{
		Project project = settingContext as Project;
		Organization organization = settingContext as Organization;
		DatabaseUser databaseUser = session.GetDatabaseUser();
		SelectTargetAndStereoTypeSettings selectTargetAndStereoTypeSettings = databaseUser.GetSelectTargetAndStereoTypeSettings(session).Where((SelectTargetAndStereoTypeSettings s) => s.Project == project && s.Organization == organization).FirstOrDefault((SelectTargetAndStereoTypeSettings s) => s.SettingKey == selectTargetAndStereoTypeDialog.SettingName);
		if (selectTargetAndStereoTypeSettings == null)
		{
			selectTargetAndStereoTypeSettings = new SelectTargetAndStereoTypeSettings(session)
			{
				Name = string.Empty,
				StereoType = session.GetGlobalStereoTypeByType(typeof(SelectTargetAndStereoTypeSettings)),
				SettingKey = selectTargetAndStereoTypeDialog.SettingName,
				DatabaseUser = databaseUser
			};
			if (project != null)
			{
				selectTargetAndStereoTypeSettings.Project = project;
			}
			if (organization != null)
			{
				selectTargetAndStereoTypeSettings.Organization = organization;
			}
		}
		// These two flags are always overwritten, while the fields below change only when the
		// dialog offered or supplied a value.
		selectTargetAndStereoTypeSettings.IsSelectReferenceTarget = selectTargetAndStereoTypeDialog.IsSelectReferenceTarget;
		selectTargetAndStereoTypeSettings.IsSelectStereoType = selectTargetAndStereoTypeDialog.IsSelectStereoType;
		if (selectTargetAndStereoTypeDialog.IsIgnoreRequirementDoublesSelectable)
		{
			selectTargetAndStereoTypeSettings.IsIgnoreRequirementDoubles = selectTargetAndStereoTypeDialog.IsIgnoreRequirementDoubles;
		}
		// An empty hierarchy leaves the stored one in place, so a dialog without a stereotype
		// selection does not clear an earlier choice.
		if (!string.IsNullOrEmpty(selectedStereoTypeHierarchy))
		{
			selectTargetAndStereoTypeSettings.SelectedStereoTypeHierarchy = selectedStereoTypeHierarchy;
		}
		if (!selectTargetAndStereoTypeDialog.IsStereoTypeSelectable)
		{
			selectTargetAndStereoTypeSettings.SettingElementUuids = GetSettingUuids(session, selectTargetAndStereoTypeSettings.SettingElementUuids, selectTargetAndStereoTypeDialog.SelectedTargetId);
		}
		if (selectTargetAndStereoTypeDialog.SelectedReferenceTargetId != null)
		{
			selectTargetAndStereoTypeSettings.SelectedReferenceTargetUuids = GetSettingUuids(session, selectTargetAndStereoTypeSettings.SelectedReferenceTargetUuids, selectTargetAndStereoTypeDialog.SelectedReferenceTargetId);
		}
		if (selectTargetAndStereoTypeDialog.IsOpenDialogSelectable)
		{
			selectTargetAndStereoTypeSettings.IsNotOpenDialog = !selectTargetAndStereoTypeDialog.IsOpenDialog;
		}
		session.SaveOrUpdate(selectTargetAndStereoTypeSettings);
		return null;
	}

	private string GetSettingUuids(RiaSession session, string settingUuids, EntityId selectedId)
	{
		string item = session.QueryEntity<IElement>(selectedId).Uuid.ToString();
		List<string> list = ((!string.IsNullOrWhiteSpace(settingUuids)) ? (from s in settingUuids.Split('|')
			where !string.IsNullOrWhiteSpace(s)
			select s).Distinct().ToList() : new List<string>());
		if (list.Contains(item))
		{
			list.Remove(item);
		}
		list.Add(item);
		return list.Skip((list.Count > 5) ? (list.Count - 5) : 0).Take(5).Aggregate((string p, string n) => p + "|" + n);
	}

	/// <summary>
	/// Builds the target-and-stereotype dialog. It needs at least one input view data, because the
	/// first one names the entity the dialog is for. It restores the stored choices and adds the
	/// owner as a candidate target and reference target. It then sets the stereotype selection and
	/// the list of available stereotypes.
	/// </summary>
	public ViewData QuerySelectTargetAndStereoTypeSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		IElement iElement = ((contextEntity != null) ? contextEntity.CastToIElement() : null);
		// The scope context is the context of contextEntity when it resolves to an element, and
		// the session's default context otherwise. It decides both the settings scope and which
		// remembered targets are shown.
		iElement = ((iElement != null) ? iElement.GetElementContext(session) : session.GetContextOrDefault());
		List<ViewData> list = inputViewDatas.ToList();
		session.GetElementContext<object>(EntityService.GetEntityId(session, iElement));
		// First() throws on an empty input, so callers must always send the view data describing
		// the dialog's entity first.
		ViewData firstViewData = list.First();
		object obj = EntityService.QueryEntity(session, firstViewData.EntityId);
		if (obj == null)
		{
			// A null lookup means the entity no longer exists, which is reported as a multi-user
			// deletion.
			throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
		}
		ElementAccess elementAccess = obj as ElementAccess;
		if (elementAccess != null)
		{
			// An ElementAccess is unwrapped to its element so that the type checks and setting
			// name below work on the element itself.
			obj = elementAccess.Element;
		}
		IElement iElement2 = CastContextAsIElement(obj);
		if (iElement2 == null)
		{
			throw new ArgumentException("Context entity is not element.", "contextEntity");
		}
		SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialogData = ViewDataServiceFactory.QueryViewData<SelectTargetAndStereoTypeDialogData>(session, obj);
		selectTargetAndStereoTypeDialogData.SettingName = GetSettingName(session, iElement2, list);
		selectTargetAndStereoTypeDialogData.IsStereoTypeSelectable = IsStereoTypeSelectable(list);
		selectTargetAndStereoTypeDialogData.IsReferenceTargetSelectable = IsReferenceTargetSelectable(list);
		selectTargetAndStereoTypeDialogData.IsIgnoreRequirementDoublesSelectable = IsIgnoreRequirementDoublesSelectable(list);
		Project project = iElement as Project;
		Organization organization = iElement as Organization;
		DatabaseUser databaseUser = session.GetDatabaseUser();
		SelectTargetAndStereoTypeSettingViewData selectTargetAndStereoTypeSettingViewData = list.OfType<SelectTargetAndStereoTypeSettingViewData>().FirstOrDefault();
		SimpleElementViewData simpleElementViewData = list.OfType<SimpleElementViewData>().FirstOrDefault();
		SelectTargetAndStereoTypeSettings selectTargetAndStereoTypeSettings = databaseUser.GetSelectTargetAndStereoTypeSettings(session).Where((SelectTargetAndStereoTypeSettings s) => s.Project == project && s.Organization == organization).FirstOrDefault((SelectTargetAndStereoTypeSettings s) => s.SettingKey == selectTargetAndStereoTypeDialogData.SettingName);
		if (selectTargetAndStereoTypeSettings != null)
		{
			selectTargetAndStereoTypeDialogData.IsSelectReferenceTarget = selectTargetAndStereoTypeSettings.IsSelectReferenceTarget;
			selectTargetAndStereoTypeDialogData.IsSelectStereoType = selectTargetAndStereoTypeSettings.IsSelectStereoType;
			selectTargetAndStereoTypeDialogData.IsIgnoreRequirementDoubles = selectTargetAndStereoTypeSettings.IsIgnoreRequirementDoubles;
			selectTargetAndStereoTypeDialogData.IsOpenDialog = !selectTargetAndStereoTypeSettings.IsNotOpenDialog;
			if (selectTargetAndStereoTypeSettings.SettingElementUuids.Length > 0 && !selectTargetAndStereoTypeDialogData.IsStereoTypeSelectable)
			{
				List<SelectTargetDialogSettingElementViewData> list2 = GetTargetSettingElements(session, selectTargetAndStereoTypeSettings.SettingElementUuids, iElement, IsMultiProjectTargetSelectable(list), selectTargetAndStereoTypeSettingViewData);
				RemoveInvalidTargetsInSettings(session, list2, iElement2);
				selectTargetAndStereoTypeDialogData.SettingElementViews = new ViewDataCollection<SelectTargetDialogSettingElementViewData>(list2);
			}
			if (selectTargetAndStereoTypeSettings.SelectedReferenceTargetUuids.Length > 0)
			{
				// Reference targets skip the stereotype and pattern filtering that the remembered
				// targets get.
				List<SelectTargetDialogReferenceTargetViewData> referenceTargetSettingElements = GetReferenceTargetSettingElements(session, selectTargetAndStereoTypeSettings.SelectedReferenceTargetUuids, iElement, IsMultiProjectTargetSelectable(list));
				selectTargetAndStereoTypeDialogData.ReferenceTargetViews = new ViewDataCollection<SelectTargetDialogReferenceTargetViewData>(referenceTargetSettingElements);
			}
		}
		// Usually the owning package, but a SimpleElementViewData with UseTargetForSelection set
		// can name the candidate directly.
		IElement contextOrOwnerElement = GetContextOrOwnerElement(session, iElement2, selectTargetAndStereoTypeSettingViewData, simpleElementViewData);
		EntityId ownerEntityId = EntityService.GetEntityId(session, contextOrOwnerElement);
		if (!selectTargetAndStereoTypeDialogData.IsStereoTypeSelectable)
		{
			// The owner is added only when it is not already listed, passes the request filter and
			// any accepted stereotype hierarchies, and lies in the scope context. It is appended
			// after the remembered rows, so the most recent remembered target stays preselected.
			if (!selectTargetAndStereoTypeDialogData.SettingElementViews.Items.Any((SelectTargetDialogSettingElementViewData se) => se.TargetId.EqualsIgnoreVersion(ownerEntityId)) && FilterService.GetItems(session, new IElement[1] { contextOrOwnerElement }, "*", filter).Any() && IsSettingElementValidForTarget(session, contextOrOwnerElement, selectTargetAndStereoTypeSettingViewData?.TargetAcceptedStereoTypeHierarchies) && iElement == contextOrOwnerElement.GetElementContext(session))
			{
				SelectTargetDialogSettingElementViewData item = new SelectTargetDialogSettingElementViewData
				{
					TargetId = ownerEntityId,
					TargetName = contextOrOwnerElement.Name,
					TargetContextName = contextOrOwnerElement.GetElementContext(session).Name
				};
				selectTargetAndStereoTypeDialogData.SettingElementViews.Items.Add(item);
			}
			if (selectTargetAndStereoTypeDialogData.SettingElementViews.Items.Count > 0)
			{
				selectTargetAndStereoTypeDialogData.SelectedTargetId = selectTargetAndStereoTypeDialogData.SettingElementViews.Items.First().TargetId;
			}
		}
		// The same candidate rule is applied to reference targets, without the stereotype
		// hierarchy check and whether or not stereotypes are selectable.
		if (!selectTargetAndStereoTypeDialogData.ReferenceTargetViews.Items.Any((SelectTargetDialogReferenceTargetViewData rt) => rt.TargetId.EqualsIgnoreVersion(ownerEntityId)) && FilterService.GetItems(session, new IElement[1] { contextOrOwnerElement }, "*", filter).Any() && iElement == contextOrOwnerElement.GetElementContext(session))
		{
			SelectTargetDialogReferenceTargetViewData item2 = new SelectTargetDialogReferenceTargetViewData
			{
				TargetId = ownerEntityId,
				TargetName = contextOrOwnerElement.Name,
				TargetContextName = contextOrOwnerElement.GetElementContext(session).Name
			};
			selectTargetAndStereoTypeDialogData.ReferenceTargetViews.Items.Add(item2);
		}
		if (selectTargetAndStereoTypeDialogData.ReferenceTargetViews.Items.Count > 0)
		{
			selectTargetAndStereoTypeDialogData.SelectedReferenceTargetId = selectTargetAndStereoTypeDialogData.ReferenceTargetViews.Items.First().TargetId;
		}
		// Stereotypes are looked up in the selected target's context when there is one, because
		// new elements would be created there. Otherwise they are looked up in the scope context.
		IElement elementContext = iElement;
		if (selectTargetAndStereoTypeDialogData.SelectedTargetId != null)
		{
			elementContext = session.QueryEntity<IElement>(selectTargetAndStereoTypeDialogData.SelectedTargetId).GetElementContext(session);
		}
		if (selectTargetAndStereoTypeSettings != null && !string.IsNullOrEmpty(selectTargetAndStereoTypeSettings.SelectedStereoTypeHierarchy))
		{
			string[] source = selectTargetAndStereoTypeSettings.SelectedStereoTypeHierarchy.Split('|');
			IStereoType iStereoType;
			try
			{
				// Only the first segment of the stored hierarchy string is resolved. Any failure
				// leaves SelectedStereoTypeId as QueryViewData set it, so InitTargetStereoTypes
				// falls back to a suggestion.
				iStereoType = session.GetContextOrGlobalStereoType(source.First(), elementContext);
			}
			catch
			{
				iStereoType = null;
			}
			if (iStereoType != null)
			{
				selectTargetAndStereoTypeDialogData.SelectedStereoTypeId = EntityService.GetEntityId(session, iStereoType);
			}
		}
		InitTargetStereoTypes(session, selectTargetAndStereoTypeDialogData, iElement2, elementContext, list);
		return selectTargetAndStereoTypeDialogData;
	}

	private IElement GetContextOrOwnerElement(RiaSession session, IElement contextAsEntity, SelectTargetAndStereoTypeSettingViewData selectTargetAndStereoTypeSettingViewData, SimpleElementViewData devianceContextViewData)
	{
		if (devianceContextViewData?.EntityId != null && selectTargetAndStereoTypeSettingViewData != null && selectTargetAndStereoTypeSettingViewData.UseTargetForSelection)
		{
			try
			{
				object obj = session.QueryEntity(devianceContextViewData.EntityId);
				if (obj is IElement result)
				{
					return result;
				}
				if (obj is IDomainEntityWrapper domainEntityWrapper && domainEntityWrapper.TryCastToIElement(out var result2))
				{
					return result2;
				}
			}
			catch
			{
			}
		}
		IElement iElement = (GetClosestOwnerPackage(contextAsEntity) ?? contextAsEntity.Owner);
		if (iElement is Project && contextAsEntity is IPackage)
		{
			iElement = contextAsEntity;
		}
		return iElement;
	}

	/// <summary>
	/// Fills StereoTypeViews with the stereotypes available in targetContext, sorted by name, and
	/// makes sure SelectedStereoTypeId points into that list or is null. Throws when nothing is
	/// available.
	/// </summary>
	private void InitTargetStereoTypes(RiaSession session, SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialogData, IElement contextAsEntity, IElement targetContext, IEnumerable<ViewData> inputViewDatas)
	{
		IStereoType settingStereoType = GetSettingStereoType(session, contextAsEntity, inputViewDatas);
		selectTargetAndStereoTypeDialogData.ContextStereoTypeName = settingStereoType.Name;
		selectTargetAndStereoTypeDialogData.StereoTypeViews = new ViewDataCollection<StereoTypeViewData>();
		// Climbs to the highest ancestor whose parent is not a forbidden base stereotype. The list
		// below then holds that ancestor's whole family and not just the subtree of the context's
		// own stereotype.
		while (settingStereoType.SuperStereotype != null && !CoreViewDatas.Constants.StereoTypeFilters.ForbiddenBaseStereoTypes.Contains(settingStereoType.SuperStereotype.Name))
		{
			settingStereoType = settingStereoType.SuperStereotype;
		}
		List<IStereoType> list = EntityQueryService.GetAvailableStereoTypes(session, settingStereoType, alwaysProjectSpecific: true, targetContext).ToList();
		if (!list.Any())
		{
			// An empty list is reported as missing access rights with a generic Exception that
			// carries that text.
			throw new Exception("InsufficientAccessRightsException");
		}
		foreach (IStereoType item2 in from s in list
			orderby s.Name
			select s)
		{
			StereoTypeViewData item = new StereoTypeViewData
			{
				EntityId = session.GetEntityId(item2),
				Name = item2.Name
			};
			selectTargetAndStereoTypeDialogData.StereoTypeViews.Add(item);
		}
		IStereoType suggestedStereoType = null;
		if (selectTargetAndStereoTypeDialogData.SelectedStereoTypeId != null)
		{
			suggestedStereoType = session.QueryEntity<IStereoType>(selectTargetAndStereoTypeDialogData.SelectedStereoTypeId);
		}
		else
		{
			suggestedStereoType = contextAsEntity.StereoType;
		}
		// Compares the stereotype's numeric Id with the id string parsed as long. A non-numeric Id
		// would throw here.
		if (selectTargetAndStereoTypeDialogData.SelectedStereoTypeId != null && !list.Any((IStereoType s) => s.Id == long.Parse(selectTargetAndStereoTypeDialogData.SelectedStereoTypeId.Id)))
		{
			selectTargetAndStereoTypeDialogData.SelectedStereoTypeId = null;
		}
		if (suggestedStereoType != null && selectTargetAndStereoTypeDialogData.SelectedStereoTypeId == null)
		{
			// An exact id match is tried first. Only then are the suggestion's parent stereotypes
			// tried by name, in the order GetParentStereoTypes returns them, and the first match
			// wins.
			StereoTypeViewData stereoTypeViewData = selectTargetAndStereoTypeDialogData.StereoTypeViews.Items.FirstOrDefault((StereoTypeViewData st) => st.Id == suggestedStereoType.Id.ToString());
			if (stereoTypeViewData == null)
			{
				foreach (IStereoType parentStereoType in suggestedStereoType.GetParentStereoTypes(session, true))
				{
					stereoTypeViewData = selectTargetAndStereoTypeDialogData.StereoTypeViews.Items.FirstOrDefault((StereoTypeViewData st) => st.Name == parentStereoType.Name);
					if (stereoTypeViewData != null)
					{
						break;
					}
				}
			}
			if (stereoTypeViewData != null)
			{
				selectTargetAndStereoTypeDialogData.SelectedStereoTypeId = stereoTypeViewData.EntityId;
			}
		}
	}

	/// <summary>
	/// Turns the stored UUID string into dialog rows, newest first. It keeps only elements from the
	/// allowed contexts whose stereotype fits the accepted hierarchies, when those are given.
	/// </summary>
	private List<SelectTargetDialogSettingElementViewData> GetTargetSettingElements(RiaSession session, string settingElementUuids, IElement currentElementContext, bool isMultiProjectTargetSelectable, SelectTargetAndStereoTypeSettingViewData selectTargetAndStereoTypeSettingViewData = null)
	{
		List<SelectTargetDialogSettingElementViewData> list = new List<SelectTargetDialogSettingElementViewData>();
		foreach (IElement item in GetElementsFromSettingUuids(session, settingElementUuids, currentElementContext, isMultiProjectTargetSelectable))
		{
			if (IsSettingElementValidForTarget(session, item, selectTargetAndStereoTypeSettingViewData?.TargetAcceptedStereoTypeHierarchies))
			{
				SelectTargetDialogSettingElementViewData item2 = new SelectTargetDialogSettingElementViewData
				{
					TargetId = session.GetEntityId(item),
					TargetName = item.Name,
					TargetContextName = item.GetElementContext(session).Name
				};
				list.Add(item2);
			}
		}
		return list;
	}

	/// <summary>
	/// With no accepted hierarchies every element passes. Otherwise the element's hierarchy string
	/// must equal an entry or end with "|" plus that entry. Example: "A|B|C" passes for "C" or
	/// "B|C" but not for "B" or "A|B".
	/// </summary>
	private bool IsSettingElementValidForTarget(RiaSession session, IElement settingElement, List<string> acceptedStereoTypeHierarchies)
	{
		if (acceptedStereoTypeHierarchies == null || acceptedStereoTypeHierarchies.Count == 0)
		{
			return true;
		}
		string stereoTypeHierarchy = settingElement.StereoType.GetStereoTypeHierarchy(session);
		foreach (string item in acceptedStereoTypeHierarchies)
		{
			if (stereoTypeHierarchy == item || stereoTypeHierarchy.EndsWith("|" + item))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Like GetTargetSettingElements but without the stereotype check, because reference targets
	/// are not limited by accepted hierarchies.
	/// </summary>
	private List<SelectTargetDialogReferenceTargetViewData> GetReferenceTargetSettingElements(RiaSession session, string settingElementUuids, IElement currentElementContext, bool isMultiProjectTargetSelectable)
	{
		List<SelectTargetDialogReferenceTargetViewData> list = new List<SelectTargetDialogReferenceTargetViewData>();
		foreach (IElement item in GetElementsFromSettingUuids(session, settingElementUuids, currentElementContext, isMultiProjectTargetSelectable))
		{
			SelectTargetDialogReferenceTargetViewData item2 = new SelectTargetDialogReferenceTargetViewData
			{
				TargetId = session.GetEntityId(item),
				TargetName = item.Name,
				TargetContextName = item.GetElementContext(session).Name
			};
			list.Add(item2);
		}
		return list;
	}

	/// <summary>
	/// Refreshes only the stereotype part of a dialog the client already has, after the user picks
	/// a different target. Available stereotypes now come from that target's context.
	/// </summary>
	public ViewData QuerySelectTargetStereoTypesForContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		SelectTargetAndStereoTypeDialogData selectTargetAndStereoTypeDialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
		if (selectTargetAndStereoTypeDialogData == null)
		{
			throw new ArgumentException("inputViewDatas must contain SelectTargetAndStereoTypeDialogData.", "inputViewDatas");
		}
		// SelectedTargetId must resolve to an element; otherwise the call fails, since there is no
		// context to list stereotypes for.
		object obj = session.QueryEntity(selectTargetAndStereoTypeDialogData.SelectedTargetId);
		IElement iElement = ((obj != null) ? obj.CastToIElement() : null);
		if (iElement == null)
		{
			throw new Exception("target element is not set.");
		}
		IElement elementContext = iElement.GetElementContext(session);
		session.GetElementContext<object>(EntityService.GetEntityId(session, elementContext));
		object obj2 = session.QueryEntity(selectTargetAndStereoTypeDialogData.EntityId);
		if (obj2 is ElementAccess)
		{
			obj2 = ((ElementAccess)obj2).Element;
		}
		IElement iElement2 = CastContextAsIElement(obj2);
		if (iElement2 == null)
		{
			throw new ArgumentException("Context entity is not element.", "contextEntity");
		}
		InitTargetStereoTypes(session, selectTargetAndStereoTypeDialogData, iElement2, elementContext, inputViewDatas);
		// A chosen reference target from a context other than the new target's is cleared, so the
		// dialog never keeps a reference across contexts.
		if (selectTargetAndStereoTypeDialogData.SelectedReferenceTargetId != null && selectTargetAndStereoTypeDialogData.SelectedReferenceTargetId.ContextId != elementContext.Id)
		{
			selectTargetAndStereoTypeDialogData.SelectedReferenceTargetId = null;
		}
		return selectTargetAndStereoTypeDialogData;
	}

	/// <summary>
	/// Parses the stored UUID string and returns existing elements, newest first. Reverse undoes
	/// the append-at-end order used when saving.
	/// </summary>
	private List<IElement> GetElementsFromSettingUuids(RiaSession session, string settingUuidsString, IElement currentContext, bool allowElementsFromOtherContext)
	{
		IEnumerable<string> enumerable = (from s in settingUuidsString.Split('|')
			where !string.IsNullOrWhiteSpace(s)
			select s).Distinct();
		List<IElement> list = new List<IElement>();
		foreach (string item in enumerable.Reverse())
		{
			Guid result = Guid.Empty;
			// Entries that are not valid GUIDs or that no longer resolve to an element are
			// skipped. Stale UUIDs are not shown, though they stay in the stored string until
			// pushed out by newer picks.
			if (Guid.TryParse(item, out result) && session.QueryElement<IElement>(result) is IElement iElement)
			{
				IElement elementContext = iElement.GetElementContext(session);
				// Elements from the current context are always kept. Elements from other contexts
				// are kept only when multi-project selection is allowed and their context is not a
				// template project or template organization.
				if (currentContext == elementContext || (allowElementsFromOtherContext && !IsTemplateContext(elementContext)))
				{
					list.Add(iElement);
				}
			}
		}
		return list;
	}

	private bool IsTemplateContext(IElement elementContext)
	{
		if (elementContext is Project project)
		{
			return project.ProjectKind == ProjectKind.TemplateProject;
		}
		if (elementContext is Organization organization)
		{
			return organization.OrganizationKind == OrganizationKind.TemplateOrganization;
		}
		return false;
	}

	/// <summary>
	/// Saves the backstage content settings for the user named by the dialog's EntityId. That is
	/// not necessarily the session user. Returns null, and also does so without input dialog data.
	/// </summary>
	public ViewData UpdateBackstageSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		UserBackstageSettingsDialogData userBackstageSettingsDialogData = inputViewDatas.OfType<UserBackstageSettingsDialogData>().FirstOrDefault();
		if (userBackstageSettingsDialogData == null)
		{
			return null;
		}
		if (!(session.QueryEntity<DatabaseUser>(userBackstageSettingsDialogData.EntityId) is DatabaseUser databaseUser))
		{
			throw new Exception("DatabaseUser not found");
		}
		BackstageSettingsService.UpdateBackstageContentUserSettings(session, databaseUser, userBackstageSettingsDialogData.BackstageContentSettings);
		return null;
	}

	/// <summary>
	/// Builds the activity-port target dialog. Unlike QuerySelectTargetWithSettings, its scope is
	/// the context element's own project or organization rather than the session's, and no owner
	/// candidate is appended.
	/// </summary>
	public ViewData QuerySelectActivityPortTargetWithSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
	{
		IElement iElement = CastContextAsIElement(contextEntity);
		if (iElement == null)
		{
			throw new ArgumentException("Context entity is not element.", "contextEntity");
		}
		SelectActivityPortTargetDialogData selectActivityPortTargetDialogData = ViewDataServiceFactory.QueryViewData<SelectActivityPortTargetDialogData>(session, contextEntity);
		selectActivityPortTargetDialogData.SettingName = GetSettingName(session, iElement, inputViewDatas);
		IElement elementContext = iElement.GetElementContext(session);
		Project currentProject = elementContext as Project;
		Organization currentOrganization = elementContext as Organization;
		SelectTargetSettings selectTargetSettings = session.GetDatabaseUser().GetSelectTargetSettings(session).Where((SelectTargetSettings s) => s.Project == currentProject && s.Organization == currentOrganization).FirstOrDefault((SelectTargetSettings s) => s.SettingKey == selectActivityPortTargetDialogData.SettingName);
		if (selectTargetSettings != null && selectTargetSettings.SettingElementUuids.Length > 0)
		{
			List<SelectTargetDialogSettingElementViewData> list = GetTargetSettingElements(session, selectTargetSettings.SettingElementUuids, elementContext, IsMultiProjectTargetSelectable(inputViewDatas));
			// Activity-port targets must have a stereotype hierarchy that is or ends in
			// DirectoryProduct, and must share the context element's owning pattern when they have
			// one.
			RemoveInvalidTargetsInSettings(session, list, iElement, new List<string> { "DirectoryProduct" });
			selectActivityPortTargetDialogData.SettingElementViews = new ViewDataCollection<SelectTargetDialogSettingElementViewData>(list);
		}
		if (selectActivityPortTargetDialogData.SettingElementViews.Items.Any())
		{
			selectActivityPortTargetDialogData.SelectedTargetId = selectActivityPortTargetDialogData.SettingElementViews.Items.First().TargetId;
		}
		return selectActivityPortTargetDialogData;
	}

	/// <summary>
	/// Removes rows from settings in place. A row goes when its element fails the accepted
	/// hierarchies, when the element belongs to a pattern other than dropTarget's, or when its
	/// lookup throws. Elements outside any pattern are kept.
	/// </summary>
	private void RemoveInvalidTargetsInSettings(RiaSession session, List<SelectTargetDialogSettingElementViewData> settings, IElement dropTarget, List<string> acceptedStereoTypeHierarchies = null)
	{
		// Rows are collected first and removed after the loop, because removing from a List while
		// iterating over it with foreach throws.
		List<SelectTargetDialogSettingElementViewData> list = new List<SelectTargetDialogSettingElementViewData>();
		Pattern owningPattern = dropTarget.GetOwningPattern();
		foreach (SelectTargetDialogSettingElementViewData setting in settings)
		{
			try
			{
				IElement settingElement = session.QueryEntity<IElement>(setting.TargetId);
				if (acceptedStereoTypeHierarchies != null && acceptedStereoTypeHierarchies.Any() && !IsSettingElementValidForTarget(session, settingElement, acceptedStereoTypeHierarchies))
				{
					list.Add(setting);
					continue;
				}
				Pattern owningPattern2 = settingElement.GetOwningPattern();
				if (owningPattern2 != null)
				{
					// A pattern-owned element is dropped when dropTarget has no pattern at all, as
					// well as when the two pattern ids differ.
					if (owningPattern == null || owningPattern2.Id != owningPattern.Id)
					{
						list.Add(setting);
					}
				}
			}
			catch
			{
				list.Add(setting);
			}
		}
		foreach (SelectTargetDialogSettingElementViewData item in list)
		{
			settings.Remove(item);
		}
	}
}
