/*
 * Builds tree-grid rows for the revisions of one requirement that are linked to version-control
 * commits, and describes how the same rows are read through SQL tree queries.
 * GetVersionControlCommitsRevisions walks a requirement's commit-linked revisions through the
 * entity session. For each revision it merges history-entry data, commit details, the committed
 * file paths, selected built-in fields and user-defined property values into one row, and returns
 * the rows newest first. The TreeGridServiceBase overrides cover the SQL side: the requirement
 * source table and its IElement base table, the joins to stereotype and state, the mapping of
 * attribute names to query properties, and the conversion of result rows into view data. Three
 * instance fields are filled at the start of GetVersionControlCommitsRevisions and read by the
 * per-revision helpers, so those helpers rely on that call having run first on the same instance.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	/// <summary>
	/// Tree-grid query service whose view-data type is
	/// RequirementsWithVersionControlCommitsRevisionViewData and whose source rows live in the
	/// IDomainElement tables. It keeps per-call state in instance fields, so two overlapping calls
	/// on one instance read and overwrite the same fields.
	/// </summary>
	public class RequirementsWithVersionControlCommitsRevisionViewTreeGridService : TreeGridServiceBase
	{
		
/// <summary>
/// Taken from the RiaSession at the start of GetVersionControlCommitsRevisions. While it is still
/// null, for example before that method has run once, LoadAdditionalUserDefinedValues returns at
/// once and no user-defined values are added.
/// </summary>
private NHibernate.ISession _nhibernateSession;

/// <summary>
/// Distinct names of the view attributes shown by the parent and child customized views.
/// GetAdditionalValues copies a built-in requirement field only when its exact name is in this
/// list, so the list starts empty and nothing is copied until GetVersionControlCommitsRevisions
/// replaces it.
/// </summary>
private List<string> _necessaryAttributesToLoad = new List<string>();

/// <summary>
/// Maps each wanted user-defined property type, keyed by its Uuid string, to its PropertyTypeType.
/// The key is reused as the AdditionalValues key, and the type selects the typed accessor in
/// GetPropertyRevisionValue.
/// </summary>
private Dictionary<string, PropertyTypeType> _userDefinedPropertiesToLoad = new Dictionary<string, PropertyTypeType>();

/// <summary>
/// Loads the requirement identified by parentViewData.EntityId and rebuilds the attribute list, the
/// user-defined property map and the NHibernate session field from both customized views. It then
/// builds one row per revision returned by GetRevisionsWithVersionControlCommit and returns the
/// rows sorted by Date, newest first. A requirement with no such revisions yields an empty list.
/// </summary>
public List<RequirementsWithVersionControlCommitsRevisionViewData> GetVersionControlCommitsRevisions(RiaSession session,
ViewData parentViewData,
CustomizedViewType parentCustomizedViewType,
CustomizedViewType customizedViewType)
{
var requirement = session.QueryEntity<Requirement>(parentViewData.EntityId);
// The three fields must be assigned before the loop because every row built inside it reads them.
// Each call replaces whatever the previous call left, so values from an earlier requirement or
// view never leak into this one.
_necessaryAttributesToLoad = GetNecessaryAttributes(session,
parentCustomizedViewType, 
customizedViewType);
    _userDefinedPropertiesToLoad = GetUserDefinedProperties(parentCustomizedViewType, 
customizedViewType);
_nhibernateSession = session.GetNHibernateSession();

var requirementRevisionViewDatas = new List<RequirementsWithVersionControlCommitsRevisionViewData>();

// Each revision becomes exactly one row. Its commit files are attached inside that row rather than
// becoming separate rows in this list.
foreach (var requirementRevision in requirement.GetRevisionsWithVersionControlCommit(session))
    {
var requirementRevisionViewData = CreateVersionControlCommitsRevisionViewData(session, 
    requirementRevision,  
    customizedViewType);

requirementRevisionViewDatas.Add(requirementRevisionViewData);
                        }
                
// OrderByDescending is a stable sort, so rows with equal Date keep the order in which the
// revisions were enumerated. For example, dates 3, 1, 2 come back as 3, 2, 1.
return requirementRevisionViewDatas
					    .OrderByDescending(item => item.Date)
					    .ToList();
	}
/// <summary>
/// Builds one row for a revision. A history-entry query supplies the name, state, description,
/// date, user and entity version, and the revision itself supplies the identifier and stereotype.
/// Commit details, selected built-in fields, user-defined values and commit files are then layered
/// on top in a fixed order.
/// </summary>
private RequirementsWithVersionControlCommitsRevisionViewData CreateVersionControlCommitsRevisionViewData(
    RiaSession session, 
    RequirementRevision requirementRevision, 
    CustomizedViewType customizedViewType)
    {
        // The history entry's ElementHistoryEntryView is the source of most copied fields and also
        // of the revision point id looked up below.
        var requirementHistoryEntryViewData = session
            .QueryViewData<RequirementHistoryEntryViewData>(requirementRevision, 0, Enumerable.Empty<Filter>());

        var requirementRevisionViewData = new RequirementsWithVersionControlCommitsRevisionViewData
        {
            ElementHistoryEntryView = requirementHistoryEntryViewData.ElementHistoryEntryView,
            EntityId = requirementHistoryEntryViewData.EntityId,
            Name = requirementHistoryEntryViewData.ElementHistoryEntryView.Name,
            StereoTypeName = requirementRevision.StereoType.Name,
            StereoTypeId = session.GetEntityId(requirementRevision.StereoType),
            StereoTypeHierarchy = requirementRevision.StereoType.GetStereoTypeHierarchy(session),
            CurrentStateName = requirementHistoryEntryViewData.ElementHistoryEntryView.CurrentStateName,
            CurrentStateId = requirementHistoryEntryViewData.ElementHistoryEntryView.CurrentStateId,
            CurrentStateIcon = requirementHistoryEntryViewData.ElementHistoryEntryView.CurrentStateIcon,
            Identifier = requirementRevision.Identifier,
            Description = requirementHistoryEntryViewData.ElementHistoryEntryView.Description,
            Date = requirementHistoryEntryViewData.ElementHistoryEntryView.Date,
            UserName = requirementHistoryEntryViewData.ElementHistoryEntryView.UserName,
            EntityVersion = requirementHistoryEntryViewData.ElementHistoryEntryView.EntityVersion,
            DataServiceKind = DataServiceKind.TreeQueryService,
            QueryId = session.GetEntityId(customizedViewType)
        };

        // The revision point is fetched by the id stored in the history entry. Its
        // VersionControlCommit may be null; in that case the commit fields keep their initial
        // values and the file list below comes back empty.
        var revisionPoint =
            session.QueryEntity<RevisionPoint>(requirementHistoryEntryViewData.ElementHistoryEntryView.RevisionPointId);

        if (revisionPoint.VersionControlCommit != null)
        {
            requirementRevisionViewData.CommitUrl = revisionPoint.VersionControlCommit.CommitUrl;
            requirementRevisionViewData.RepositoryName = revisionPoint.VersionControlCommit.RepositoryName;
            requirementRevisionViewData.Author = revisionPoint.VersionControlCommit.Author;
            requirementRevisionViewData.CommitTimeStamp = revisionPoint.VersionControlCommit.CommitTimeStamp;
            requirementRevisionViewData.CommitMessage = revisionPoint.VersionControlCommit.CommitMessage;
            requirementRevisionViewData.VersionControlCommitName = revisionPoint.VersionControlCommit.VersionControlCommitName;
        }

        // RevisionPointId is set whether or not a commit is attached, so every row can still be
        // tied to its revision point.
        requirementRevisionViewData.RevisionPointId = session.GetEntityId(revisionPoint);

        // AdditionalValues must be assigned before LoadAdditionalUserDefinedValues runs, because
        // that method checks and adds keys in this same dictionary. A user-defined key that equals
        // a built-in name already added here is therefore skipped and not overwritten.
        requirementRevisionViewData.AdditionalValues = GetAdditionalValues(requirementRevision);

        LoadAdditionalUserDefinedValues(requirementRevision, requirementRevisionViewData);

        // The commit files are attached eagerly as this row's child collection.
        requirementRevisionViewData.VersionControlCommitFiles =
            new ViewDataCollection<VersionControlCommitFileViewData>(
                GetVersionControlCommitFiles(session, revisionPoint)
            );

        // Since the children were filled in the step above, the row is flagged as having its lazy
        // children loaded.
        requirementRevisionViewData.AreLazyChildrenLoaded = true;

        return requirementRevisionViewData;
    }

    /// <summary>
    /// Turns the commit's three pipe-separated path strings into file rows: added files first, then
    /// modified files, then removed files, each group in its string's order. When the revision
    /// point has no commit, or all three strings are null or empty, it returns an empty list.
    /// </summary>
    public List<VersionControlCommitFileViewData> GetVersionControlCommitFiles(
        RiaSession session,
        RevisionPoint revisionPoint)
    {
        var versionControlCommitFileViewDatas = new List<VersionControlCommitFileViewData>();

        var versionControlCommit = revisionPoint.VersionControlCommit;

        if (versionControlCommit == null)
        {
            return versionControlCommitFileViewDatas;
        }

        // The revision point id is computed once and captured by the local function below, so
        // every file row of this commit carries the same id.
        var revisionPointId = session.GetEntityId(revisionPoint);

        // Splits the path string on '|' and makes one row per piece, with the given status. For
        // "src/a/b.cs|README", the rows get names "b.cs" and "README" and keep the full paths. A
        // doubled or trailing '|' produces a row with an empty path and name.
        IEnumerable<VersionControlCommitFileViewData> CreateCommitFileViewDatas(
            string filePaths, 
            CommitFileStatus status)
        {
            var versionControlCommitFileViewData = new List<VersionControlCommitFileViewData>();
            foreach (var file in filePaths.Split('|'))
            {
                versionControlCommitFileViewData.Add(
                    new VersionControlCommitFileViewData()
                    {
                        Name = file.Split('/').Last(),
                        RevisionPointId =  revisionPointId,
                        StereoTypeHierarchy = "FileProduct",
                        FilePath = file,
                        Status = status
                    }
                );
            }

            return versionControlCommitFileViewData;
        }

        // Only null or empty strings are skipped. A whitespace-only string still yields one row,
        // with that whitespace as both path and name.
        if (!string.IsNullOrEmpty(versionControlCommit.AddedFiles))
        {
            versionControlCommitFileViewDatas.AddRange(CreateCommitFileViewDatas(
                versionControlCommit.AddedFiles, 
                CommitFileStatus.Added)
            );
        }
        
        if (!string.IsNullOrEmpty(versionControlCommit.ModifiedFiles))
        {
            versionControlCommitFileViewDatas.AddRange(CreateCommitFileViewDatas(
                versionControlCommit.ModifiedFiles,
                CommitFileStatus.Modified)
            );
        }
        
        if (!string.IsNullOrEmpty(versionControlCommit.RemovedFiles))
        {
            versionControlCommitFileViewDatas.AddRange(CreateCommitFileViewDatas(
                versionControlCommit.RemovedFiles, 
                CommitFileStatus.Removed)
            );
        }

        return versionControlCommitFileViewDatas;
    }

    /// <summary>
    /// Resolves every customized attribute of the parent view and then the child view to its
    /// ViewAttribute, drops the ones that resolve to null, and returns the distinct names. For
    /// example, parent [Content, Name] and child [Content, IsFixed] give [Content, Name, IsFixed].
    /// </summary>
    private List<string> GetNecessaryAttributes(RiaSession session, CustomizedViewType parentCustomizedViewType, CustomizedViewType customizedViewType)
    {
        // GetViewAttribute may yield null for an attribute; those entries stay in the list here
        // and are removed by the null filter in the return statement.
        var viewAttributes = parentCustomizedViewType.CustomizedViewAttributes.ToList()
            .Select((CustomizedViewAttribute attribute) => attribute.GetViewAttribute(session)).ToList();
        
        viewAttributes.AddRange(customizedViewType.CustomizedViewAttributes
            .Select((CustomizedViewAttribute attribute) => attribute.GetViewAttribute(session)));
        
        // Name comparison in Distinct and later in Contains is ordinal and case-sensitive, so
        // "content" would not enable the Content field.
        return viewAttributes.Where((ViewAttribute attribute) => attribute != null).Select(attribute => attribute.Name).Distinct().ToList();
    }

    /// <summary>
    /// Collects the property types of user-defined-property attributes from the parent view and
    /// then the child view. Attributes of any other kind, or those without a property type, are
    /// ignored. The result is a map from each type's Uuid string to its PropertyTypeType.
    /// </summary>
    private Dictionary<string, PropertyTypeType> GetUserDefinedProperties(CustomizedViewType parentCustomizedViewType, CustomizedViewType customizedViewType)
    {
        var customizedViewAttributes = parentCustomizedViewType.CustomizedViewAttributes
            .Where((CustomizedViewAttribute a) => a.AttributeKind == ViewAttributeKind.USER_DEFINED_PROPERTY && a.StereoTypePropertyType != null);
        
        // ToList makes a list that the child view's property types are appended to.
        var propertyTypes = customizedViewAttributes.Select((CustomizedViewAttribute a) => a.StereoTypePropertyType).ToList();
        
        // The variable is reassigned to the child view's filtered attributes; the parent's
        // property types were already copied into propertyTypes.
        customizedViewAttributes = customizedViewType.CustomizedViewAttributes.Where((CustomizedViewAttribute a) => a.AttributeKind == ViewAttributeKind.USER_DEFINED_PROPERTY && a.StereoTypePropertyType != null);
        
        propertyTypes.AddRange(customizedViewAttributes.Select((CustomizedViewAttribute a) => a.StereoTypePropertyType));

        var userDefinedProperties = new Dictionary<string, PropertyTypeType>();
        
        // Distinct compares the property type objects themselves. Two different objects with the
        // same Uuid both pass through here and are merged by the indexer below.
        foreach (var userDefinedProperty in propertyTypes.Where((attribute) => attribute != null).Distinct())
        {
            // The indexer overwrites instead of throwing on a repeated key, so a Uuid seen twice
            // keeps the type from its later occurrence, which is the child view's when both views
            // list it.
            userDefinedProperties[userDefinedProperty.Uuid.ToString()] = userDefinedProperty.Type;
        }

        return userDefinedProperties;
    }


    /// <summary>
    /// Copies up to ten built-in requirement fields into a fresh dictionary, each only when its
    /// exact name is in _necessaryAttributesToLoad. The values are stored boxed under the attribute
    /// name, and an empty name list yields an empty dictionary. These keys are added before the
    /// user-defined values, so they take precedence over a user-defined key with the same text.
    /// </summary>
    private Dictionary<string, object> GetAdditionalValues(RequirementRevision requirementRevision)
        {
            var additionalValues = new Dictionary<string, object>();
            
            // Each check is a linear search of the name list. The lookups are independent, so the
            // order of the blocks only affects the dictionary's insertion order.
            if (_necessaryAttributesToLoad.Contains("Content"))
            {                
                additionalValues.Add("Content", requirementRevision.Content);
            }            
            if (_necessaryAttributesToLoad.Contains("SourceOther"))
            {                
                additionalValues.Add("SourceOther", requirementRevision.SourceOther);
            }            
            if (_necessaryAttributesToLoad.Contains("ApproachAndReason"))
            {                
                additionalValues.Add("ApproachAndReason", requirementRevision.ApproachAndReason);
            }            
            if (_necessaryAttributesToLoad.Contains("RiskDescription"))
            {                
                additionalValues.Add("RiskDescription", requirementRevision.RiskDescription);
            }            
            if (_necessaryAttributesToLoad.Contains("RiskEstimation"))
            {                
                additionalValues.Add("RiskEstimation", requirementRevision.RiskEstimation);
            }            
            if (_necessaryAttributesToLoad.Contains("Procedures"))
            {                
                additionalValues.Add("Procedures", requirementRevision.Procedures);
            }            
            if (_necessaryAttributesToLoad.Contains("OtherAcceptanceCriteria"))
            {                
                additionalValues.Add("OtherAcceptanceCriteria", requirementRevision.OtherAcceptanceCriteria);
            }            
            if (_necessaryAttributesToLoad.Contains("RemarksToAcceptance"))
            {                
                additionalValues.Add("RemarksToAcceptance", requirementRevision.RemarksToAcceptance);
            }            
            if (_necessaryAttributesToLoad.Contains("PlannedWorkload"))
            {                
                additionalValues.Add("PlannedWorkload", requirementRevision.PlannedWorkload);
            }            
            if (_necessaryAttributesToLoad.Contains("IsFixed"))
            {                
                // IsFixed is added as the revision's own value with no conversion, like
                // PlannedWorkload above.
                additionalValues.Add("IsFixed", requirementRevision.IsFixed);
            }
            return additionalValues;
        }
        
        /// <summary>
        /// Adds a value for each wanted user-defined property whose key is not already in the row's
        /// AdditionalValues. The revision's own property with the matching type Uuid is used first.
        /// Failing that, the default value of the property-type revision found by key and the
        /// instance's ContextRevisionPointId is used, and the key is skipped when both are missing.
        /// </summary>
        private void LoadAdditionalUserDefinedValues(
            RequirementRevision requirementRevision,
            RequirementsWithVersionControlCommitsRevisionViewData requirementRevisionViewData)
        {
            // Without a stored NHibernate session the fallback lookup below has nothing to query,
            // so the whole step is skipped and the row keeps only its built-in additional values.
            if (_nhibernateSession == null)
            {
                return;
            }

            // AllProperties is read only when at least one user-defined property is wanted;
            // otherwise the empty sequence is kept and the loop below does not run.
            var allProperties = Enumerable.Empty<IPropertyRevision>();
            if (_userDefinedPropertiesToLoad.Any())
            {
                allProperties = requirementRevision.AllProperties;
            }

            foreach (var userDefinedPropertyToLoad in _userDefinedPropertiesToLoad)
            {
                // A key that is already present, such as a built-in name that happens to match, is
                // left untouched.
                if (!requirementRevisionViewData.AdditionalValues.ContainsKey(userDefinedPropertyToLoad.Key))
                {
                    // Both sides are compared as Uuid strings, matching how
                    // GetUserDefinedProperties built the keys. FirstOrDefault takes the first
                    // matching property if the revision has several.
                    var property =
                        allProperties.FirstOrDefault(prop =>
                            prop.PropertyType.Uuid.ToString() == userDefinedPropertyToLoad.Key);

                    if (property == null)
                    {
                        // The null-conditional operator turns a missing property-type revision
                        // into a null here, which leads to the skip just below instead of an
                        // exception.
                        property = _nhibernateSession.GetPropertyTypeRevisionByContextRevisionPointId(
                            userDefinedPropertyToLoad.Key, requirementRevision.Instance.ContextRevisionPointId)?.DefaultValue;
                        if(property == null)
                            continue;
                    }

                    // The ContainsKey check above keeps Add from meeting a duplicate, and the keys
                    // of _userDefinedPropertiesToLoad are themselves distinct.
                    requirementRevisionViewData.AdditionalValues.Add(userDefinedPropertyToLoad.Key,
                        GetPropertyRevisionValue(property, userDefinedPropertyToLoad.Value));
                }
            }
        }

        /// <summary>
        /// Reads the value through the accessor that matches the declared type. Boolean gives a
        /// bool, enum gives the enum value's name (or null when none is set), Types and
        /// InternalRefHierarchyId give a long, string gives a string, and both date kinds give a
        /// DateTime. Unknown and every type not listed give an empty string.
        /// </summary>
        private object GetPropertyRevisionValue(IPropertyRevision propertyRevision,
            PropertyTypeType propertyTypeType)
        {
            switch (propertyTypeType)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return propertyRevision.ValueAsBool;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    return propertyRevision.ValueAsEnumValue?.Name;
                case PropertyTypeType.Types:
                case PropertyTypeType.InternalRefHierarchyId:
                    return propertyRevision.ValueAsLong;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    return propertyRevision.ValueAsString;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return propertyRevision.ValueAsDateTime;
                case PropertyTypeType.Unknown:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Builds a custom DateTime column keyed by the view attribute's name and headed by
        /// displayName. BuiltInPropertyName ties it to the row's Date property.
        /// </summary>
        private TreeQueryProperty CreateDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(DateTime),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "Date";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom string column bound to the built-in UserName property; it is built the same way
        /// as the Date column above.
        /// </summary>
        private TreeQueryProperty CreateUserNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "UserName";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom string column bound to the built-in Description property.
        /// </summary>
        private TreeQueryProperty CreateDescriptionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "Description";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom string column bound to StereoTypeHierarchy, the same property the entity path
        /// computes through the session.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom column typed long and bound to the built-in EntityVersion property.
        /// </summary>
        private TreeQueryProperty CreateEntityVersionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(long),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "EntityVersion";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// The custom commit columns that follow are typed string or DateTime and bound to the
        /// row's commit properties, which only the entity path fills from the revision point's
        /// commit.
        /// </summary>
        private TreeQueryProperty CreateCommitUrlProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "CommitUrl";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom string column bound to the built-in RepositoryName property.
        /// </summary>
        private TreeQueryProperty CreateRepositoryNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "RepositoryName";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom string column bound to the built-in Author property.
        /// </summary>
        private TreeQueryProperty CreateAuthorProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "Author";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom DateTime column bound to the built-in CommitTimeStamp property.
        /// </summary>
        private TreeQueryProperty CreateCommitTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(DateTime),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "CommitTimeStamp";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Domain-element property of kind Text read from the Identifier field. Unlike the custom
        /// columns above, it names the field it reads, so its value comes from the queried data.
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.Text,
                  typeof(string),
                  viewAttribute.Name, displayName, "Identifier");

            property.BuiltInPropertyName = "Identifier";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text domain-element field read from Content and marked as HTML. The six factories
        /// that follow use the same pattern for their own field names.
        /// </summary>
        private TreeQueryProperty CreateContentProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "Content");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "Content";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from SourceOther.
        /// </summary>
        private TreeQueryProperty CreateSourceOtherProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "SourceOther");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "SourceOther";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from ApproachAndReason.
        /// </summary>
        private TreeQueryProperty CreateApproachAndReasonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "ApproachAndReason");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "ApproachAndReason";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from RiskDescription.
        /// </summary>
        private TreeQueryProperty CreateRiskDescriptionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "RiskDescription");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "RiskDescription";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from RiskEstimation, typed string like the other large-text
        /// fields.
        /// </summary>
        private TreeQueryProperty CreateRiskEstimationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "RiskEstimation");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "RiskEstimation";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from Procedures.
        /// </summary>
        private TreeQueryProperty CreateProceduresProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "Procedures");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "Procedures";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from OtherAcceptanceCriteria.
        /// </summary>
        private TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "OtherAcceptanceCriteria");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "OtherAcceptanceCriteria";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Large-text HTML field read from RemarksToAcceptance.
        /// </summary>
        private TreeQueryProperty CreateRemarksToAcceptanceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.LargeText,
                  typeof(string),
                  viewAttribute.Name, displayName, "RemarksToAcceptance");

            property.LargeTextFormat = LargeTextFormat.Html;
            property.BuiltInPropertyName = "RemarksToAcceptance";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// PlannedWorkload is a Long-kind field typed long, so no text format is set.
        /// CreateViewDatas reads it back with the long type argument.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryDomainElementProperty(
                  attributeTable,
                  TreeQueryDomainElementPropertyTypeKind.Long,
                  typeof(long),
                  viewAttribute.Name, displayName, "PlannedWorkload");

            property.BuiltInPropertyName = "PlannedWorkload";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Reads the Name column from the table that attributeTable returns for the entity name
        /// IElement, not from attributeTable itself, because the element name is stored on the
        /// IElement base table.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable.BaseTableByEntityName("IElement"),
                  typeof(string),
                  viewAttribute.Name, displayName, "Name");

            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// TimeStamp is read the same way from the IElement base table and typed DateTime.
        /// CreateViewDatas unboxes it directly to DateTime.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable.BaseTableByEntityName("IElement"),
                  typeof(DateTime),
                  viewAttribute.Name, displayName, "TimeStamp");

            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Reads the Name column of attributeTable itself. This column is registered under the
        /// built-in name StereoTypeName, so it stays separate from the element's own Name column.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName, "Name");

            property.BuiltInPropertyName = "StereoTypeName";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Reads the Icon column as a byte array and flags it as an image, so the grid shows a
        /// picture instead of raw bytes.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable,
                  typeof(byte[]),
                  viewAttribute.Name, displayName, "Icon");

            property.ByteArrayFormat = ByteArrayFormat.Image;
            property.BuiltInPropertyName = "CurrentStateIcon";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// The state name is read from the IElement table returned for attributeTable, while the
        /// state's icon and id are read from attributeTable directly.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable.BaseTableByEntityName("IElement"),
                  typeof(string),
                  viewAttribute.Name, displayName, "Name");

            property.BuiltInPropertyName = "CurrentStateName";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// The raw IStereoTypeID value is typed long. CreateViewDatas converts it into an entity id
        /// with GetResultEntityId and the IStereoType entity name.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable,
                  typeof(long),
                  viewAttribute.Name, displayName, "IStereoTypeID");

            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// The raw IStateID value is typed long and converted into an entity id with the IState
        /// entity name in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                  attributeTable,
                  typeof(long),
                  viewAttribute.Name, displayName, "IStateID");

            property.BuiltInPropertyName = "CurrentStateId";
            property.IsBuiltInProperty = true;


            return property;
        }

				

/// <summary>
/// The base class uses this to know which view-data type this service produces.
/// </summary>
public override Type ViewDataType { get { return typeof(RequirementsWithVersionControlCommitsRevisionViewData); } }

/// <summary>
/// Delegates to GetQueryTable_Requirement. The flag chooses between the revision tables and the
/// current tables.
/// </summary>
public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
{
    return this.GetQueryTable_Requirement(aliasName, getRevisionTable);
}
/// <summary>
/// Source entity type name and table name for the requirement. The table name matches the entity
/// name that GetQueryTable_Requirement gives its table.
/// </summary>
public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; } }
public override string SourceEntityTableName { get { return "IDomainElement"; } }

		/// <summary>
		/// Supplies the two built-in joins this service knows, and only from a parent table that
		/// has an IElement base. StereoType joins IElement.StereoTypeID to a new IStereoType alias
		/// on IStereoTypeID, and CurrentState joins IElement.CurrentStateID to a new IState alias
		/// on IStateID. Any other navigation returns null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable,
			ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			
if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && 
viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
{
    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID",
        GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),   
        null,
        "IStereoTypeID") 
    { IsBuiltIn = true};
}
if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && 
viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
{
    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID",
        GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable),   
        null,
        "IStateID") 
    { IsBuiltIn = true};
}
			return null;
		}

		/// <summary>
		/// Maps a view attribute's name to the factory for its query property, using the customized
		/// display name when one is given and the attribute name otherwise. The names are distinct,
		/// so the order of the checks does not change the result. Any name not listed here throws,
		/// so every attribute a view uses must have a branch.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
              var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			
			// The built-in domain-element fields come first; GetAdditionalValues in the entity
			// path copies a set of fields with similar names.
			if (viewAttribute.Name == "Identifier")
			{
			    return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Content")
			{
			    return CreateContentProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "SourceOther")
			{
			    return CreateSourceOtherProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "ApproachAndReason")
			{
			    return CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RiskDescription")
			{
			    return CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RiskEstimation")
			{
			    return CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Procedures")
			{
			    return CreateProceduresProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "OtherAcceptanceCriteria")
			{
			    return CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RemarksToAcceptance")
			{
			    return CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "PlannedWorkload")
			{
			    return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Name")
			{
			    return CreateNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "TimeStamp")
			{
			    return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
			// Attribute names for joined columns contain a space between navigation and column,
			// for example "StereoType Name". The built-in name the property registers has no
			// space, and CreateViewDatas reads the result by that built-in name.
			if (viewAttribute.Name == "StereoType Name")
			{
			    return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CurrentState Icon")
			{
			    return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CurrentState Name")
			{
			    return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "StereoType Id")
			{
			    return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CurrentState Id")
			{
			    return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
			}

			// The remaining names map to custom properties whose values are filled by the entity
			// path, such as the history entry, commit and revision point fields.
			if (viewAttribute.Name == "Date")
			{
			    return CreateDateProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "UserName")
			{
			    return CreateUserNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Description")
			{
			    return CreateDescriptionProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
			    return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "EntityVersion")
			{
			    return CreateEntityVersionProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CommitUrl")
			{
			    return CreateCommitUrlProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RepositoryName")
			{
			    return CreateRepositoryNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Author")
			{
			    return CreateAuthorProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CommitTimeStamp")
			{
			    return CreateCommitTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CommitMessage")
			{
			    return CreateCommitMessageProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "VersionControlCommitName")
			{
			    return CreateVersionControlCommitNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RevisionPointId")
			{
			    return CreateRevisionPointIdProperty(attributeTable, viewAttribute, displayName);
			}
			// The exception carries only a fixed message, so the unmatched attribute name is not
			// part of it.
			throw new Exception("Invalid property name");
		}

				/// <summary>
				/// Without a parent row, reads the base query's rows; with one, reads the rows of
				/// the subquery under queryKey that belong to that parent. A null row set gives an
				/// empty list. Each row becomes one view data with its entity id, built-in
				/// domain-element values, built-in column values, stereotype and state ids, and any
				/// remaining columns in AdditionalValues.
				/// </summary>
				public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
					string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
				{
					var viewDatas = new List<ViewData>();

					IEnumerable<Hashtable> viewDataSqlResultRows;
					if (parentViewDataResultRow == null)
					{
						viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
					}
					else
					{
						viewDataSqlResultRows = GetSubQueryResultRowsForParent(
							queryResult, queryKey, parentViewDataResultRow);
					}
					if (viewDataSqlResultRows == null)
					{
						return viewDatas;
					}

					foreach (var viewDataSqlResultRow in viewDataSqlResultRows)
					{
						var viewData = new RequirementsWithVersionControlCommitsRevisionViewData
                        {
                                QueryId = session.GetEntityId((object)customizedViewType ?? viewType),
                                DataServiceKind = DataServiceKind.TreeQueryService,
                                EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                                Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Identifier"),
				Content = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Content"),
				SourceOther = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "SourceOther"),
				ApproachAndReason = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "ApproachAndReason"),
				RiskDescription = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "RiskDescription"),
				RiskEstimation = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "RiskEstimation"),
				Procedures = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Procedures"),
				OtherAcceptanceCriteria = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "OtherAcceptanceCriteria"),
				RemarksToAcceptance = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "RemarksToAcceptance"),
				PlannedWorkload = queryResult.BuiltInDomainElementPropertyValue<long>(viewDataSqlResultRow, "PlannedWorkload"),
				Name = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
				TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
				StereoTypeName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
				CurrentStateIcon = (byte[])viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
				CurrentStateName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
				StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType"),
				CurrentStateId = queryResult.GetResultEntityId(viewDataSqlResultRow, "CurrentStateId", "IState"),
                AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow),
		};

						// Walks the view type's child compositions for this row before the row is
						// added.
						CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, 
							queryResult, viewData, viewDataSqlResultRow);

						// Every row gets an empty lazy collection here, so AdditionalChildRows is
						// never null when LoadSubTree later reads its items.
						viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
						viewDatas.Add(viewData);
					}
					return viewDatas;

				}

				/// <summary>
				/// Visits each child composition whose child view type is a tree-query view type,
				/// and resolves the customized child view and the query key for it.
				/// </summary>
				void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, 
					TreeQuerySqlResult queryResult,
					RequirementsWithVersionControlCommitsRevisionViewData viewData, Hashtable viewDataSqlResultRow)
				{
					
foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
{
    if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
    {
        var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
        var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
    }
}

				}


				

/// <summary>
/// Runs the base SQL query, then the subqueries, then the manual composition subqueries, and
/// finally builds rows from the combined result. Passing null as the parent row makes
/// CreateViewDatas read the base query's rows.
/// </summary>
public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
{
	var treeQuerySqlService = new TreeQuerySqlService(session, query);
	treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);

	treeQuerySqlService.ExecuteSqlSubQueries();

	// The manual composition step is an empty override in this class, so it adds no results here.
	ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, 
		customizedViewType);	

	return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
}


/// <summary>
/// Resets the row's extra children to an empty lazy collection and flags the lazy children as
/// loaded, whatever the request, depth and filters are.
/// </summary>
public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithVersionControlCommitsRevisionViewData viewData,
	SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
{

foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
{
}
    viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
    viewData.AreLazyChildrenLoaded = true;
}

/// <summary>
/// Accepts only RequirementsWithVersionControlCommitsRevisionViewData and throws ArgumentException
/// for any other row. Without a sub-tree request, depth 0 stops at once and any other depth loads
/// the lazy children. With a request, DontRefresh stops at once and AreLazyChildrenLoaded triggers
/// the load. Child compositions and view-type extensions are then visited with depth minus one, so
/// a call with depth 2 passes 1 down.
/// </summary>
public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
    ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
{
var elementWithVersionControlCommitsRevisionViewData = viewData as RequirementsWithVersionControlCommitsRevisionViewData;
if (elementWithVersionControlCommitsRevisionViewData == null)
{
  throw new ArgumentException("view data must be of type RequirementsWithVersionControlCommitsRevisionViewData", "viewData");
}
// A missing request means a plain depth-limited load; depth counts down toward 0 as the recursion
// goes deeper.
if (subTreeRequest == null)
{
if (depth == 0)
{
   return;
}
LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, elementWithVersionControlCommitsRevisionViewData, 
   subTreeRequest, depth, filters);
}
else
{
    // DontRefresh wins over AreLazyChildrenLoaded, so a request with both set loads nothing.
    if (subTreeRequest.DontRefresh)
    {
       return;
    }
    if (subTreeRequest.AreLazyChildrenLoaded)
    {
	LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, elementWithVersionControlCommitsRevisionViewData, 
	subTreeRequest, depth, filters);
   }
}
// For each child composition handled by tree queries, resolves the child customized view and the
// tree-grid service of the child view type. That service is the one that loads the children's own
// subtrees.
foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
{
    var childViewType = viewTypeComposition.ChildViewType;
    if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
    {
        var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
        var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

        IEnumerable<ViewData> childViewDatas = null;
        if (childViewDatas != null)
        {
            foreach (var childViewData in childViewDatas)
            {
                // Without a request every child is descended; with one, only children that have
                // their own sub-request keyed by ViewDataId are descended.
                if (subTreeRequest == null)
                {
                    treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
                        null /* subTreeRequest */,
                        depth - 1, filters);
                }
                else
                {
                    SubTreeRequest childSubTreeRequest;
                    if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                    {
                        treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
                            childSubTreeRequest, depth - 1, filters);
                    }
                }
            }
        }
    }
}
// AdditionalChildRows may be null on a row not built by this service, so the extension load is
// skipped then; the rows built here always have a collection set.
if (elementWithVersionControlCommitsRevisionViewData.AdditionalChildRows != null)
{
    LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
        elementWithVersionControlCommitsRevisionViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
}
}
/// <summary>
/// Leaves thisQuery unchanged for every composition.
/// </summary>
public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
{
    
}

/// <summary>
/// A composition is lazy only when the parent query's source table is IDomainElement and the
/// composition's parent view type is the requirement-with-commits view data; every other
/// composition loads eagerly.
/// </summary>
public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
{
    
if (parentQuery.SourceTable.EntityName == "IDomainElement" && 
        viewTypeComposition.ParentViewType.FullyQualifiedName ==
        "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsRequirementViewData")
    {
    
        return true;
    }
    return false;
}

/// <summary>
/// Same test as the lazy check, narrowed further to the VersionControlCommitRevisions child role.
/// Only that composition is reported as manual.
/// </summary>
public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
{
    
if (parentQuery.SourceTable.EntityName == "IDomainElement" && 
        viewTypeComposition.ParentViewType.FullyQualifiedName ==
        "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsRequirementViewData" &&
        viewTypeComposition.ChildRoleName == "VersionControlCommitRevisions")
    {
    
        return true;
    }
    return false;
}

/// <summary>
/// No manual subqueries are run, even though QueryViewData calls this step after the regular
/// subqueries.
/// </summary>
public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService,
    TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
{
    
}

/// <summary>
/// No composition of this service is related through hierarchical ids.
/// </summary>
public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery,
ViewType parentViewType, ViewTypeComposition viewTypeComposition)
{
    return false;
}

/// <summary>
/// Always returns null, whatever the context entity, revision point and filters are.
/// </summary>
public override ViewData QueryTreeGrid(RiaSession session, object contextEntity,
    long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
{
    return null;
}

        /// <summary>
        /// Describes the requirement table. In revision mode it uses IDomainElementRevision, with
        /// separate row, entity and revision-point id fields; otherwise it uses IDomainElement,
        /// whose row id is also the entity id. In both modes the IElement base table is chained
        /// with the alias extended by "_IElement", so alias "R" gives "R_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
	{
		var table = new TreeQueryTable(getRevisionTable
                ? "IDomainElementRevision"
                : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);

		// Revision rows have their own row id, carry the entity id separately and point to their
		// revision point, which the entity-id building in CreateViewDatas relies on.
		if (getRevisionTable)
		{
			table.TableIdentifierField = "IDomainElementRevisionID";
			table.EntityIdentifierField = "IDomainElementID";
			table.RevisionPointIdentifierField = "IDomainElementRevisionPointID";

			table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

		}
		else
		{
			table.TableIdentifierField = "IDomainElementID";
			// In current tables one row is one entity, so the row id doubles as the entity id.
			table.EntityIdentifierField = table.TableIdentifierField;
			
			table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";


		}
		// The same subtype-name column is set in both modes.
		table.EntitySubTypeNameField = "SubtypeName";

		// The base table provides the IElement columns that the Name, TimeStamp, StereoType and
		// CurrentState properties and joins look up by entity name.
		table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
		return table;
	}
	
	/// <summary>
	/// Describes the IElement table. The revision mode adds the revision kind and deleted-stub
	/// fields. Both modes share the Version field and the HierarchicalOwnerId path field, and both
	/// mark the table as owner of user-defined properties, whose stereotype is found through
	/// StereoTypeID.
	/// </summary>
	public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
	{
		var table = new TreeQueryTable(getRevisionTable
                ? "IElementRevision"
                : "IElement", "IElement", tableAlias, getRevisionTable);

		if (getRevisionTable)
		{
			table.TableIdentifierField = "IElementRevisionID";
			table.EntityIdentifierField = "IElementID";
			table.RevisionPointIdentifierField = "IElementRevisionPointID";
			table.RevisionKindField = "RevisionKind";
			table.DeletedRevisionStubField = "DeletedRevisionStub";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			table.VersionField = "Version";
		}
		else
		{
			table.TableIdentifierField = "IElementID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			table.VersionField = "Version";
		}
		table.HierarchyIdPathField = "HierarchicalOwnerId";

// This flag makes IElement the table that user-defined property columns hang from, using the same
// StereoTypeID column as the StereoType join.
table.IsElementUserdefinedPropertiesOwner = true;
table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

		return table;
	}
	
	/// <summary>
	/// Describes the stereotype table in revision or current mode. It has no base table, so columns
	/// such as its Name are read directly from it.
	/// </summary>
	public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
	{
		var table = new TreeQueryTable(getRevisionTable
                ? "IStereoTypeRevision"
                : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

		if (getRevisionTable)
		{
			table.TableIdentifierField = "IStereoTypeRevisionID";
			table.EntityIdentifierField = "IStereoTypeID";
			table.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
			table.RevisionKindField = "RevisionKind";
			table.DeletedRevisionStubField = "DeletedRevisionStub";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
			table.VersionField = "Version";
		}
		else
		{
			table.TableIdentifierField = "IStereoTypeID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
			table.VersionField = "Version";
		}

		return table;
	}
	
	/// <summary>
	/// Describes the state table and chains it to IStateElement, which in turn chains to IElement.
	/// Alias "S" therefore yields "S_IStateElement" and "S_IStateElement_IElement".
	/// </summary>
	public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
	{
		var table = new TreeQueryTable(getRevisionTable
                ? "IStateRevision"
                : "IState", "IState", tableAlias, getRevisionTable);

		if (getRevisionTable)
		{
			table.TableIdentifierField = "IStateRevisionID";
			table.EntityIdentifierField = "IStateID";
			table.RevisionPointIdentifierField = "IStateRevisionPointID";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
			// In revision mode, the state revision's super type is the element revision, as in the
			// IStateElement table.
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
		}
		else
		{
			table.TableIdentifierField = "IStateID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
		}
		table.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
		return table;
	}
	
	/// <summary>
	/// Intermediate state-element table between IState and IElement. It adds no fields beyond
	/// identifiers and types, and links down to its own IElement base.
	/// </summary>
	public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
	{
		var table = new TreeQueryTable(getRevisionTable
                ? "IStateElementRevision"
                : "IStateElement", "IStateElement", tableAlias, getRevisionTable);

		if (getRevisionTable)
		{
			table.TableIdentifierField = "IStateElementRevisionID";
			table.EntityIdentifierField = "IStateElementID";
			table.RevisionPointIdentifierField = "IStateElementRevisionPointID";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
		}
		else
		{
			table.TableIdentifierField = "IStateElementID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
		}
		table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
		return table;
	}
        /// <summary>
        /// Custom string column bound to the built-in CommitMessage property.
        /// </summary>
        private TreeQueryProperty CreateCommitMessageProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "CommitMessage";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Custom string column bound to the built-in VersionControlCommitName property.
        /// </summary>
        private TreeQueryProperty CreateVersionControlCommitNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(string),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "VersionControlCommitName";
            property.IsBuiltInProperty = true;


            return property;
        }

        /// <summary>
        /// Typed EntityId and marked not selectable, so the revision point id is carried as a
        /// built-in value but is not offered as a column that can be chosen.
        /// </summary>
        private TreeQueryProperty CreateRevisionPointIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(
                  attributeTable,
                  typeof(EntityId),
                  viewAttribute.Name, displayName);

            property.BuiltInPropertyName = "RevisionPointId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;


            return property;
        }
    }
}
