/*
 * Records, for each pattern element and placeholder, which element was recently chosen for it, as
 * RecentlySetting rows under a SettingGroup owned by a user or, when no user is given, by the
 * project or organization. UpdateRecentlySettings drives the work: for each exported pattern it
 * finds or creates the group, then for every element and placeholder pair it adds or retags a
 * setting in the list of the kind being written. That list is cut to five entries; older ones
 * survive only if they also belong to the opposite-kind list, and the rest are deleted. All reads
 * and writes go through the NHibernate session taken at construction, and nothing here flushes or
 * commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
  /// <summary>
  /// Writes recently set refinements for a project or organization user.
  /// recently set refinements consist of settings inside setting groups of project users or organization users,
  /// which have a reference to the refinement.
  /// </summary>
  class PatternSettingsWriter
  {
    private readonly RiaSession _riaSession;
    private readonly NHibernate.ISession _session;
    private readonly IElement _contextProjectOrOrganization;
    /// <summary>
    /// May be null; then setting groups are looked up and created directly under the project or
    /// organization instead of under a user.
    /// </summary>
    private readonly IElement _contextProjectOrOrganizationUser;
    /// <summary>
    /// Only compared with PatternKind.Pattern, which makes the opposite-kind list be requested with
    /// saveOnlyPattern true.
    /// </summary>
    private readonly PatternKind _patternExecutionScope;
    /// <summary>
    /// Chooses the kind written: true writes PatternKind.Refinement, false writes
    /// PatternKind.Extension, and the other value becomes the old kind.
    /// </summary>
    private readonly bool _persistExtensionSettings;

    /// <summary>
    /// Instantiates a new PatternSettingsWriter for a user within a project context.
    /// </summary>
    /// <param name="session">A RIA session to work with. Must be connected to the NHibernate engine.</param>
    /// <param name="project">Project, where the refinement was selected.</param>
    /// <param name="projectUser">The ProjectUser for whom the refinement was selected.</param>
    /// <param name="patternExecutionScope">The execution scope of the recently set pattern, as defined in the <see cref="PatternKind"/> enum.</param>
    /// <param name="persistExtensionSettings">Indicates the source of the recently set file.</param>
    internal PatternSettingsWriter(RiaSession session, Project project, ProjectUser projectUser, PatternKind patternExecutionScope, bool persistExtensionSettings)
    : this(session, project, (IElement)projectUser, patternExecutionScope, persistExtensionSettings)
    {
      if (project == null)
      {
        throw new ArgumentNullException("project");
      }
    }

    /// <summary>
    /// Instantiates a PatternSettingsWriter for an organization user in an organization context.
    /// </summary>
    /// <param name="session">A RIA session to work with. Must be connected to the NHibernate engine.</param>
    /// <param name="organization">Organization, where the refinement was selected.</param>
    /// <param name="organizationUser">The OrganizationUser for whom the refinement was selected.</param>
    /// <param name="patternExecutionScope">The execution scope of the recently set pattern, as defined in the <see cref="PatternKind"/> enum.</param>
    /// <param name="persistExtensionSettings">Indicates the source of the recently set file.</param>
    internal PatternSettingsWriter(RiaSession session, Organization organization, User organizationUser, PatternKind patternExecutionScope, bool persistExtensionSettings)
    : this(session, organization, (IElement)organizationUser, patternExecutionScope, persistExtensionSettings)
    {
      if (organization == null)
      {
        throw new ArgumentNullException("organization");
      }
    }

    /// <summary>
    /// Both internal constructors chain here; session and context are required, and a session that
    /// yields no NHibernate session throws an ArgumentException.
    /// </summary>
    private PatternSettingsWriter(RiaSession session, IElement context, IElement contextUser, PatternKind patternExecutionScope, bool persistExtensionSettings)
    {
      _riaSession = session ?? throw new ArgumentNullException("session");
      _session = session.GetNHibernateSession() ?? throw new ArgumentException("RiaSession is not connected to NHibernate session.", "session");
      _contextProjectOrOrganization = context ?? throw new ArgumentNullException("context");
      _contextProjectOrOrganizationUser = contextUser;

      _persistExtensionSettings = persistExtensionSettings;
      _patternExecutionScope = patternExecutionScope;
    }

    /// <summary>
    /// Writes the given pattern context element as recently setting setting element und the executed pattern as the pattern element.
    /// </summary>
    internal void UpdateRecentlySettings(IList<PatternToExport> patternsToExport)
    {
      // Taken once, so every setting created or retimed in this call carries the same timestamp.
      var settingTime = DateTime.UtcNow;
      foreach (var patternToExport in patternsToExport)
      {
        // A top-most pattern keys its setting group by itself; a nested one uses its parent
        // composition, so nested patterns share that composition's group.
        IElement recentlySettingGroupElement = patternToExport.IsTopMostPattern ? patternToExport.PatternEntity : patternToExport.ParentComposition;
        UpdateSettingsOfPatternElements(recentlySettingGroupElement, patternToExport, settingTime);
      }
    }

    private void UpdateSettingsOfPatternElements(IElement settingGroupElement, PatternToExport patternToExport, DateTime settingTime)
    {
      var settingGroup = GetOrCreateSettingGroup(settingGroupElement);
      // Set on every call, so the group records the kind of the last run even when no setting
      // below changes.
      settingGroup.LastPatternExecutionKind = _persistExtensionSettings ? PatternKind.Refinement : PatternKind.Extension;

      foreach (var pair in patternToExport.PatternElements)
      {
        var patternElement = pair.Key;
        var settingElement = pair.Value;
        UpdateSettingOfPatternElement(settingGroup, patternElement, settingElement, settingTime);
      }
      // Placeholders are handled exactly like elements, in the same group, after all elements.
      foreach (var pair in patternToExport.PatternPlaceholders)
      {
        var patternPlaceholder = pair.Key;
        var settingPlaceholder = pair.Value;
        UpdateSettingOfPatternElement(settingGroup, patternPlaceholder, settingPlaceholder, settingTime);
      }
    }

    private SettingGroup GetOrCreateSettingGroup(IElement settingGroupElement)
    {
      // With a user the group belongs to that user, otherwise to the project or organization; an
      // existing group is reused before a new one is saved.
      if (_contextProjectOrOrganizationUser != null)
      {
        return GetExistingSettingGroup(settingGroupElement, _contextProjectOrOrganizationUser) ??
               GetNewSettingsForContext(settingGroupElement, _contextProjectOrOrganizationUser);
      }
      return GetExistingSettingGroup(settingGroupElement, _contextProjectOrOrganization) ??
             GetNewSettingsForContext(settingGroupElement, _contextProjectOrOrganization);
    }

    private SettingGroup GetExistingSettingGroup(IElement settingGroupElement, IElement context)
    {
      var contextPropertyCriterion = _session.CreateCriteria<SettingGroup>().
        Add(Restrictions.Eq("Element", settingGroupElement));

      // The runtime type of context picks the parent column; cases are tested top to bottom, so a
      // value matching ProjectUser never reaches the User case.
      switch (context)
      {
        case ProjectUser projectUser:
          contextPropertyCriterion.Add(Restrictions.Eq("ParentAsProjectUser", projectUser));
          break;
        case User user:
          contextPropertyCriterion.Add(Restrictions.Eq("ParentAsUser", user));
          break;
        case Project project:
          contextPropertyCriterion.Add(Restrictions.Eq("ParentAsProject", project));
          break;
        case Organization organization:
          contextPropertyCriterion.Add(Restrictions.Eq("ParentAsOrganization", organization));
          break;
        default:
          throw new ArgumentException("Cannot query settings for not known context");
      }
      // Null when no group exists, which makes the caller create one; more than one matching row
      // makes NHibernate's UniqueResult throw.
      return contextPropertyCriterion.UniqueResult() as SettingGroup;
    }

    private SettingGroup GetNewSettingsForContext(IElement settingGroupElement, IElement context)
    {
      var settingGroup = new SettingGroup
      {
        Element = settingGroupElement
      };

      switch (context)
      {
        case ProjectUser projectUser:
          settingGroup.ParentAsProjectUser = projectUser;
          break;
        case User user:
          settingGroup.ParentAsUser = user;
          break;
        case Project project:
          settingGroup.ParentAsProject = project;
          break;
        case Organization organization:
          settingGroup.ParentAsOrganization = organization;
          break;
        default:
          throw new ArgumentException("Cannot query settings for not known context");
      }
      // Saved in the session right away and returned while it still holds no settings.
      _session.SaveOrUpdate(settingGroup);
      return settingGroup;
    }

    private void UpdateSettingOfPatternElement(SettingGroup settingGroup, IElement patternElement, IElement settingElement, DateTime settingTime)
    {
      var saveOnlyPattern = _patternExecutionScope == PatternKind.Pattern;

      var currentSettings = GetSettingsOfPatternElement(patternElement, settingGroup.RecentlySettings);
      // extensionSettings is the list for the kind being written and refinementSettings the list
      // for the opposite kind: with _persistExtensionSettings true, the first comes from
      // GetRefinementSettings and newExecutionContext is Refinement.
      var extensionSettings = _persistExtensionSettings ? currentSettings.GetRefinementSettings(true) : currentSettings.GetExtensionSettings(true);
      var refinementSettings = _persistExtensionSettings ? currentSettings.GetExtensionSettings(saveOnlyPattern) : currentSettings.GetRefinementSettings(saveOnlyPattern);

      var newExecutionContext = _persistExtensionSettings ? PatternKind.Refinement : PatternKind.Extension;
      var oldExecutionContext = _persistExtensionSettings ? PatternKind.Extension : PatternKind.Refinement;

      // No entry for this element yet means a new one goes to the top; an entry absent from the
      // opposite list is retagged and retimed; an entry found in both lists as the same object
      // gets a fresh entry beside it; an entry found in the opposite list as a different object is
      // left unchanged.
      var settingToUpdate = FindSetting(extensionSettings, settingElement);
      if (settingToUpdate == null)
      {
        settingToUpdate = CreateSetting(settingGroup, patternElement, settingElement, newExecutionContext, settingTime);
        extensionSettings.Insert(0, settingToUpdate);
        _session.SaveOrUpdate(settingToUpdate);
      }
      else
      {
        var inverseSetting = FindSetting(refinementSettings, settingElement);
        if (inverseSetting == null)
        {
          settingToUpdate.PatternExecutionKind = newExecutionContext;
          settingToUpdate.SettingTime = settingTime;
          _session.SaveOrUpdate(settingToUpdate);
        }
        else if (inverseSetting == settingToUpdate)
        {
          settingToUpdate = CreateSetting(settingGroup, patternElement, settingElement, newExecutionContext, settingTime);
          extensionSettings.Insert(0, settingToUpdate);
          _session.SaveOrUpdate(settingToUpdate);

          // A shared entry still tagged Pattern is moved to the old kind, so it belongs only to
          // the opposite list while the new entry holds the current kind.
          if (inverseSetting.PatternExecutionKind == PatternKind.Pattern)
          {
            inverseSetting.PatternExecutionKind = oldExecutionContext;
            _session.SaveOrUpdate(inverseSetting);
          }
        }
      }

      // Entries from the sixth on that are also in the opposite list are retagged to the old kind
      // and kept. Example: with seven entries where only the sixth is also in the opposite list,
      // the sixth becomes the old kind and the seventh is deleted below.
      if (extensionSettings.Count > 5)
      {
        foreach (var setting in extensionSettings.Skip(5).ToList().Where(refinementSettings.Contains))
        {
          setting.PatternExecutionKind = oldExecutionContext;
          _session.SaveOrUpdate(setting);
        }
      }

      // Deletes every setting of this pattern element that is neither among the first five of the
      // current-kind list nor in the opposite-kind list; a setting created in this call is not in
      // currentSettings, so it is never deleted here.
      var settingsToDelete = currentSettings.Except(extensionSettings.Take(5)).Except(refinementSettings).ToList();
      foreach (var recentlySetting in settingsToDelete)
      {
        _session.Delete(recentlySetting);
      }
    }

    private IList<RecentlySetting> GetSettingsOfPatternElement(IElement contextElement, IList<RecentlySetting> settings)
    {
      // Keeps only settings of this pattern element, sorted newest first by SettingTime.
      return settings
             .Where(setting => setting.SettingContextElement == contextElement)
             .OrderByDescending(setting => setting.SettingTime)
             .ToList();
    }

    private RecentlySetting FindSetting(IList<RecentlySetting> settings, IElement element)
    {
      // Returns the first match, so when several settings point at the same element only the
      // earliest in the list's order is found.
      return settings.FirstOrDefault(rs => rs.RecentlySettingElement == element);
    }

    private RecentlySetting CreateSetting(SettingGroup parent, IElement patternElement, IElement settingElement, PatternKind executionContext, DateTime settingTime)
    {
      // Not saved here; each caller inserts it into the list and calls SaveOrUpdate itself.
      return new RecentlySetting
      {
        SettingGroup = parent,
        SettingContextElement = patternElement,
        RecentlySettingElement = settingElement,
        PatternExecutionKind = executionContext,
        SettingTime = settingTime
      };
    }
  }
}
