/*
 * Extension methods on Project that look up related data, mostly through the NHibernate session
 * behind a RiaSession: activities, model elements by uuid or numeric id, classes, packages and
 * types by dotted name, profiles, stereotypes, property types, value streams and duplication
 * settings. Most lookups either throw when nothing is found (the Get… stereotype and profile
 * methods, LocateType for a missing package) or return null (the Try… and Locate… methods,
 * QueryElement). Stereotype lookups load every stereotype with the requested name and keep the
 * first one that is global or belongs to this project. EnsureStereoTypeExists chains the others:
 * it resolves the parent, tries the child and creates and saves the child only when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class ProjectExtension
	{
		/// <summary>
		/// Walks up the ParentOrganization chain to the organization with no parent; returns null
		/// when the project has no parent organization.
		/// </summary>
		public static Organization GetTopmostOrganization(this Project entity)
		{
			var organization = entity.ParentOrganization;

			if (organization != null)
				while (organization.ParentOrganization != null)
					organization = organization.ParentOrganization;

			return organization;
		}

		/// <summary>
		/// Runs one query per root activity, each matching the project's activities whose
		/// HierarchicalOwnerId starts with that root's HierarchicalOwnerId, so a root and all its
		/// descendants are found in one query.
		/// </summary>
		public static IEnumerable<Activity> GetActivities(this Project project, RiaSession session)
		{
			var result = new List<Activity>();

			foreach (var rootActivity in project.RootActivities)
			{
				// AddRange enumerates the future result straight away, so each root's query has
				// run before the next one is built.
				result.AddRange(session.GetNHibernateSession().QueryOver<Activity>()
									   .Where(a => a.Project == project)
									   .Where(Restrictions.Like("HierarchicalOwnerId", rootActivity.HierarchicalOwnerId, MatchMode.Start))
									   .Future());
			}

			// Distinct drops activities returned more than once, e.g. when the owner id prefixes
			// of two roots overlap.
			return result.Distinct();
		}

		/// <summary>
		/// Activities with children eager fetched
		/// </summary>
		public static IEnumerable<Activity> GetActivitiesWithChildren(this Project project, RiaSession session)
		{
			var result = new List<Activity>();

			foreach (var rootActivity in project.RootActivities)
			{
				// Eager fetching joins the child collection, so an activity can come back once per
				// child row; the Distinct below collapses these repeats.
				result.AddRange(session.GetNHibernateSession().QueryOver<Activity>()
									   .Fetch(a => a.ChildActivities).Eager
									   .Where(a => a.Project == project)
									   .Where(Restrictions.Like("HierarchicalOwnerId", rootActivity.HierarchicalOwnerId, MatchMode.Start))
									   .Future());
			}

			return result.Distinct();
		}

        /// <summary>
        /// The element is found by Uuid. All IElements
        /// of the Project are searched, so please
        /// only use this method if you cannot use
        /// regular queries! (only if you really
        /// don't know the type of the IElement)
        /// </summary>
        /// <typeparam name="TElementType">
        /// The type of the element to fetch.
        /// </typeparam>
        /// <param name="project">
        /// The project
        /// </param>
        /// <param name="session">
        /// Database session to use
        /// </param>
        /// <param name="uuid">
        /// The uuid of the element
        /// </param>
        /// <returns>
        /// IElement or null
        /// </returns>
	    public static TElementType QueryElement<TElementType>(this Project project, RiaSession session, Guid uuid)
            where TElementType : IElement
        {
            // Casts the untyped result; an element of another type raises InvalidCastException
            // instead of yielding null.
            return (TElementType) project.QueryElement(session, uuid);
        }

        /// <summary>
        /// The element is found by Uuid. All IElements
        /// of the Project are searched, so please
        /// only use this method if you cannot use
        /// regular queries! (only if you really
        /// don't know the type of the IElement)
        /// </summary>
        /// <param name="project">
        /// The project
        /// </param>
        /// <param name="session">
        /// Database session to use
        /// </param>
        /// <param name="uuid">
        /// The uuid of the element
        /// </param>
        /// <returns>
        /// IElement or null
        /// </returns>
        public static IElement QueryElement(this Project project, RiaSession session, Guid uuid)
		{
			// The HQL targets the IElement interface, so NHibernate queries every mapped entity
			// that implements it; the uuid is bound in its string form.
			var query = session.GetNHibernateSession().CreateQuery("from IElement where Uuid=:uuid");
			query.SetString("uuid", uuid.ToString());

			// Filtering by project happens in memory after loading all matches; unproxying hands
			// back the concrete entity rather than a lazy proxy, which lets the generic overload
			// cast it.
			return query.List<IElement>().Where(result => result.GetProject() == project)
			            .Select(result => (IElement) session.UnproxyEntity(result))
			            .FirstOrDefault();
		}

        /// <summary>
        /// The element is found by id. All IElements
        /// of the Project are searched, so please
        /// only use this method if you cannot use
        /// regular queries! (only if you really
        /// don't know the type of the IElement)
        /// </summary>
        /// <param name="project">
        /// The project
        /// </param>
        /// <param name="session">
        /// Database session to use
        /// </param>
        /// <param name="id">
        /// The string form of the primary key or uuid of the element
        /// </param>
        /// <returns>
        /// IElement or null
        /// </returns>
		public static IElement QueryElement(this Project project, RiaSession session, string id)
		{
		    // Null or empty ids return null without touching the database.
		    if (string.IsNullOrEmpty(id))
            {
                return null;
            }
		    // Ids in Guid form go through the uuid lookup, which also filters by project.
		    if(IsGuid(id))
		    {
				return project.QueryElement(session, new Guid(id));
		    }
			long idValue;
			// Anything neither a Guid nor a long, e.g. "abc", returns null; "42" parses to 42 and
			// is matched against IElementId.
			if (!long.TryParse(id, out idValue))
			{
				return null;
			}
			var query = session.GetNHibernateSession().CreateQuery("from IElement where IElementId=:id");
			query.SetString("id", idValue.ToString());
			// The query filters on IElementId only and takes the first hit, unproxied below as in
			// the uuid lookup.
			var element = query.List<IElement>().FirstOrDefault();

			return element == null
				   ? null
				   : (IElement) session.UnproxyEntity(element);
		}

        /// <summary>
        /// The element is found by id. All IElements
        /// of the Project are searched, so please
        /// only use this method if you cannot use
        /// regular queries! (only if you really
        /// don't know the type of the IElement)
        /// </summary>
        /// <typeparam name="TElementType">
        /// The type of the element to fetch.
        /// </typeparam>
        /// <param name="project">
        /// The project
        /// </param>
        /// <param name="session">
        /// Database session to use
        /// </param>
        /// <param name="id">
        /// The string form of the primary key or uuid of the element
        /// </param>
        /// <returns>
        /// IElement or null
        /// </returns>
        public static TElementType QueryElement<TElementType>(this Project project, RiaSession session, string id)
            where TElementType : IElement
        {
            // Same cast behaviour as the generic uuid overload: a null result passes through, a
            // wrong type throws.
            return (TElementType)project.QueryElement(session, id);
        }

        /// <summary>
        /// Tests Guid format by attempting construction; any exception from the Guid constructor,
        /// including for null, counts as "not a Guid".
        /// </summary>
        private static bool IsGuid(string guidAsString)
        {
            var isGuid = true;
            try
            {
                new Guid(guidAsString);
            }
            catch
            {
                isGuid = false;
            }
            return isGuid;
        }

        /// <summary>
        /// Passing null for generic means the class is matched by name regardless of whether it is
        /// generic.
        /// </summary>
        public static IClass LocateClass(this Project system, string classToLocate)
		{
			return LocateClass(system, classToLocate, null);
		}

        /// <summary>
        /// Splits at the last dot: "Core.Model.Customer" looks up package "Core.Model" and class
        /// "Customer".
        /// </summary>
        public static IClass LocateClass(this Project system, string qualifiedClassName, bool? generic)
		{
			var packageNameEnd = qualifiedClassName.LastIndexOf('.');
			IPackage package = null;
			// With no dot (index -1) or a leading dot (index 0) no package is looked up, so the
			// method returns null.
			if (packageNameEnd > 0)
			{
				var packageName = qualifiedClassName.Substring(0, packageNameEnd);

				package = system.LocatePackage(packageName);
			}

			var typeName = qualifiedClassName.Substring(packageNameEnd + 1);

			if (package != null)
			{
				// Matching is on TechnicalName; a non-null generic flag also requires IsGeneric()
				// to equal it.
				return package.Classes.FirstOrDefault( cls => cls.TechnicalName == typeName && // the class has the demanded name and... 
				                                              (!generic.HasValue || generic == cls.IsGeneric()) ); // ... is generic or not, depending from caller
			}

			return null;
		}

        /// <summary>
        /// Throws ArgumentNullException for a null or empty name and ArgumentException when no
        /// profile matches; TryGetProfileByName is the non-throwing variant.
        /// </summary>
        public static Profile GetProfileByName(this Project system, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            var foundProfile = GetProfileByName(name, system.Profiles);

            if (foundProfile == null)
            {
                throw new ArgumentException(string.Format("Profile {0} does not exist.", name));
            }
            return foundProfile;
        }

        /// <summary>
        /// Returns null both for an empty name and for an unknown profile.
        /// </summary>
        public static Profile TryGetProfileByName(this Project system, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            return GetProfileByName(name, system.Profiles);
        }

        /// <summary>
        /// Loads every stereotype with this exact name, then keeps the first one that is global or
        /// owned by this project; when both kinds exist, the list order decides which wins.
        /// </summary>
        public static IStereoType GetStereoTypeByName(this Project system, RiaSession session, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (session == null)
            {
                    throw new ArgumentNullException("session");
            }
            var stereo =
                session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(Restrictions.Eq("Name", name))
                       .List<IStereoType>().FirstOrDefault(
                       foundStereo => foundStereo.ContextKind == StereoTypeContextKind.Global ||
                                      foundStereo.ParentAsProject == system);
		    if (stereo == null)
		    {
		        throw new ArgumentException(string.Format("StereoType {0} does not exist.", name));
		    }
            return stereo;
        }

        /// <summary>
        /// Delegates to the ISession overload using the RiaSession's underlying NHibernate session.
        /// </summary>
        public static string GetStereoTypeHierarchicalIdByName(this Project system, RiaSession session, string name)
        {
            return system.GetStereoTypeHierarchicalIdByName(session.GetNHibernateSession(), name);
        }

	    /// <summary>
	    /// Returns the HierarchicalSuperStereotypeId of a global or project-owned stereotype with
	    /// the given name, through a native SQL query.
	    /// </summary>
	    public static string GetStereoTypeHierarchicalIdByName(this Project system, ISession session, string name)
        {
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
			// Builds "SELECT TOP 1 HierarchicalSuperStereotypeId FROM IStereoType WHERE Name =
			// :name AND (ContextKind = <Global as long>" and leaves the parenthesis open for the
			// optional project condition.
			var query = String.Format("SELECT TOP 1 {0} FROM {1} WHERE " +
					 " {2} = :name" +
					 " AND ({3} = {4}",
					 "HierarchicalSuperStereotypeId",
					 "IStereoType",
					 "Name",
					 "ContextKind",
					 (long) StereoTypeContextKind.Global);
            if (system != null)
            {
                var relationName = "ParentAsProject";
			    // For a project with Id 42 this appends " OR ParentAsProjectID = 42", so
			    // project-owned stereotypes also qualify.
			    query += String.Format(" OR {0}ID = {1}", relationName, system.Id);
            }
			// Closes the parenthesis opened in the format string; it is needed whether or not the
			// project condition was added.
			query += ")";
			string hierarchicalIdOfStereoTypeSup = session.CreateSQLQuery(query).SetString("name", name).UniqueResult<string>();
			// A null scalar means no row matched, which is reported as a missing stereotype.
			if (hierarchicalIdOfStereoTypeSup == null)
			{
				throw new ArgumentException("StereoType " + name + " does not exist.");
			}
			return hierarchicalIdOfStereoTypeSup;
		}

		/// <summary>
		/// Unlike the single-name lookups this never throws for unknown names; names with no
		/// matching stereotype are simply absent from the result.
		/// </summary>
		public static IEnumerable<IStereoType> GetStereoTypesByName(this Project system , RiaSession session, params string[] stereoTypeNames)
		{
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Filtering by scope is done in memory on the already-loaded list, with the same
            // global-or-this-project rule as GetStereoTypeByName.
            return session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(Restrictions.In("Name", stereoTypeNames)).List<IStereoType>().Where(
                       foundStereo => foundStereo.ContextKind == StereoTypeContextKind.Global ||
                                      foundStereo.ParentAsProject == system);
		}

	    /// <summary>
	    /// Same as GetStereoTypeByName but only considers stereotypes without a SuperStereotype,
	    /// i.e. roots of a stereotype hierarchy.
	    /// </summary>
	    public static IStereoType GetRootStereoTypeByName(this Project system, RiaSession session, string name)
	    {
	        if (string.IsNullOrEmpty(name))
	        {
	            throw new ArgumentNullException("name");
	        }
          if (session == null)
          {
                throw new ArgumentNullException("session");
          }
          var stereo =
                session.GetNHibernateSession().CreateCriteria(typeof(IStereoType)).Add(Restrictions.Eq("Name", name)).Add(
                       Restrictions.IsNull("SuperStereotype")).List<IStereoType>().FirstOrDefault(
                       foundStereo => foundStereo.ContextKind == StereoTypeContextKind.Global ||
                                      foundStereo.ParentAsProject == system);
          if (stereo == null)
          {
                throw new ArgumentException(string.Format("StereoType {0} does not exist.", name));
          }
          return stereo;
	    }

		/// <summary>
		/// Resolves the stereotype for an entity type: first through the ObjectiFType mapping keyed
		/// by the type's full name, otherwise by a stereotype name derived from the type.
		/// </summary>
		public static IStereoType GetStereoTypeByType(this Project system, RiaSession session, Type entityType)
		{
			IStereoType stereoType;
			if (IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, entityType.FullName, out stereoType))
			{
				return stereoType;
			}
			// Known interfaces map to fixed names (IClassProperty to "Property", IClassEvent to
			// "Event", IUninterpretedTextField to "TextField"); any other type falls back to its
			// simple Name.
			string name;
			if (entityType == typeof(IPackage))
			{
				name = "Package";
			}
			else if (entityType == typeof(IClass))
			{
				name = "Class";
			}
			else if (entityType == typeof(IUseCase))
			{
				name = "UseCase";
			}
			else if (entityType == typeof(IActor))
			{
				name = "Actor";
			}
			else if (entityType == typeof(IAttribute))
			{
				name = "Attribute";
			}
			else if (entityType == typeof(IClassProperty))
			{
				name = "Property";
			}
			else if (entityType == typeof(IMethod))
			{
				name = "Method";
			}
			else if (entityType == typeof(ICommunicatesRelationship))
			{
				name = "CommunicatesRelationship";
			}
			else if (entityType == typeof(IExtendsRelationship))
			{
				name = "ExtendsRelationship";
			}
			else if (entityType == typeof(IUsesRelationship))
			{
				name = "UsesRelationship";
			}
			else if (entityType == typeof(IActorGeneralization))
			{
				name = "ActorGeneralization";
			}
			else if (entityType == typeof(IUseCaseGeneralization))
			{
				name = "UseCaseGeneralization";
			}
			else if (entityType == typeof(IAbstractDiagram))
			{
				name = "AbstractDiagram";
			}
			else if (entityType == typeof(IDomainElement))
			{
				name = "DomainElement";
			}
			else if (entityType == typeof(IDomainDependency))
			{
				name = "DomainDependency";
			}
			else if (entityType == typeof(IAssociation))
			{
				name = "Association";
			}
			else if (entityType == typeof(IAggregation))
			{
				name = "Aggregation";
			}
			else if (entityType == typeof(IClassEvent))
			{
				name = "Event";
			}
			else if (entityType == typeof(IDelegate))
			{
				name = "Delegate";
			}
			else if (entityType == typeof(IEnumeration))
			{
				name = "Enumeration";
			}
			else if (entityType == typeof(IUninterpretedTextField))
			{
				name = "TextField";
			}
			else if (entityType == typeof(IDependsRelationship))
			{
				name = "DependsRelationship";
			}
			else
			{
				name = entityType.Name;
			}


			// Throws ArgumentException when no stereotype carries the derived name.
			return GetStereoTypeByName(system, session, name);
		}

		/// <summary>
		/// Makes sure a stereotype named childStereoName exists under parentStereoName, creating it
		/// in this project's scope when absent.
		/// </summary>
		public static void EnsureStereoTypeExists(this Project project, RiaSession session, string parentStereoName, string childStereoName)
		{
			if (string.IsNullOrEmpty(parentStereoName))
			{
				throw new ArgumentException("Name of the StereoType must not be null or empty.");
			}
			if (string.IsNullOrEmpty(childStereoName))
			{
				throw new ArgumentException("Name of the StereoType must not be null or empty.");
			}

			// The parent must already exist; GetStereoTypeByName throws before any child is looked
			// up or created.
			var parentStereo = project.GetStereoTypeByName(session, parentStereoName);

			IStereoType childStereo;
			// The child lookup also matches global stereotypes, so an existing global child counts
			// as present.
			if (!TryGetStereoTypeByName(session, project, childStereoName, out childStereo))
			{
				childStereo = CreateSubStereoType(session, parentStereo, project, childStereoName);
				if (childStereo == null)
				{
					throw new Exception(string.Format("Stereotype {0} was not created!", childStereoName));
				}
			}
			else if (childStereo.SuperStereotype != parentStereo)
			{
				throw new Exception(string.Format("Stereotype {0} already exists with a different parent stereotype {1}. Please remove or rename stereotype {2} manually.", childStereoName, childStereo.SuperStereotype.Name, childStereoName));
			}
		}

        /// <summary>
        /// Static counterpart of the extension below with the session passed first; both swallow
        /// every lookup exception and report only success or failure.
        /// </summary>
        public static bool TryGetStereoTypeByName(RiaSession session, Project system, string name, out IStereoType stereoType)
        {
            stereoType = null;
            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    stereoType = system.GetStereoTypeByName(session, name);
                }
                catch { }
            }
            // stereoType is null whenever false is returned.
            return (stereoType != null);
        }

		public static bool TryGetStereoTypeByName(this Project project, RiaSession session, string name, out IStereoType stereoType)
		{
			stereoType = null;
			if (!string.IsNullOrEmpty(name))
			{
				try
				{
					stereoType = project.GetStereoTypeByName(session, name);
				}
				catch { }
			}
			return (stereoType != null);
		}

		/// <summary>
		/// Creates a project-scoped child stereotype with empty ObjectiFType and InStepType and
		/// saves it through the RiaSession; the saved instance is returned.
		/// </summary>
		private static IStereoType CreateSubStereoType(RiaSession session, IStereoType superStereoType, Project project, string name)
		{
			IStereoType newStereoType = new IStereoType();
			newStereoType.Name = name;
			newStereoType.SuperStereotype = superStereoType;
			newStereoType.ObjectiFType = "";
			newStereoType.InStepType = "";
			newStereoType.ContextKind = StereoTypeContextKind.Project;
			newStereoType.ParentAsProject = project;
			session.SaveOrUpdate(newStereoType);

		    return newStereoType;
		}

        /// <summary>
        /// Splits on "." and matches packages by TechnicalName.
        /// </summary>
        public static IPackage LocatePackage(this Project system, string packageToLocate)
		{
			return LocatePackage(system, packageToLocate, ".", true);
		}

        /// <summary>
        /// Resolves one path segment at a time: "A.B.C" finds top-level package "A" in the project,
        /// then continues with "B.C" inside that package.
        /// </summary>
        public static IPackage LocatePackage(this Project system, string packageToLocate, string seperator, bool searchByTechnicalName)
		{
			string pkgName;
			string childPkgName = "";
			int seperatorIndex = packageToLocate.IndexOf(seperator);
			// No separator means the whole string is a single top-level package name.
			if (seperatorIndex < 0)
			{
				pkgName = packageToLocate;
			}
			else
			{
				pkgName = packageToLocate.Substring(0, seperatorIndex);
				childPkgName = packageToLocate.Substring(seperatorIndex + 1);
			}

            // Only the project's top-level packages are searched here; searchByTechnicalName
            // chooses between TechnicalName and display Name.
            IPackage foundPackage = searchByTechnicalName ? system.Packages.FirstOrDefault(p => p.TechnicalName == pkgName)
                                                          : system.Packages.FirstOrDefault(p => p.Name == pkgName); 
			if (foundPackage == null)
			{
				return null;
			}

			// A path ending in the separator, such as "A.", yields an empty remainder and returns
			// "A".
			if (string.IsNullOrEmpty(childPkgName))
			{
				return foundPackage;
			}

			// Remaining segments are resolved by the package's own LocatePackage with the same
			// separator and matching mode.
			return foundPackage.LocatePackage(childPkgName, seperator, searchByTechnicalName);
		}

		/// <summary>
		/// Like LocateClass but searches all types of the package and throws when the package part
		/// cannot be resolved.
		/// </summary>
		public static IType LocateType(this Project system, string qualifiedTypeName)
		{
			var packageNameEnd = qualifiedTypeName.LastIndexOf('.');
			IPackage package = null;
			// An unqualified name leaves package null, so the method returns null rather than
			// searching any default package.
			if (packageNameEnd > 0)
			{
				var packageName = qualifiedTypeName.Substring(0, packageNameEnd);

				package = system.LocatePackage(packageName);
				if (package == null)
				{
					throw new Exception(string.Format("Unable to locate parent package {0} while locating type {1}.", packageName, qualifiedTypeName));
				}
			}

			var typeName = qualifiedTypeName.Substring(packageNameEnd + 1);

			if (package != null)
			{
				return package.GetTypes().FirstOrDefault(t => t.TechnicalName == typeName);
			}

			return null;
		}

        /// <summary>
        /// Uses string.Equals, an exact case-sensitive match; the first matching profile is
        /// returned.
        /// </summary>
        private static Profile GetProfileByName(string name, IEnumerable<Profile> profiles)
        {
            return profiles.FirstOrDefault(profile => profile.Name.Equals(name));
        }

        /// <summary>
        /// Returns the property types whose ContextProject is this project, each unproxied so
        /// callers receive concrete entities.
        /// </summary>
        public static IList<IPropertyType> GetProjectPropertyTypes(this Project contextProject, RiaSession session)
		{
		    var queryOver = session.GetNHibernateSession().CreateCriteria<IPropertyType>();
            queryOver.Add(Restrictions.Eq("ContextProject", contextProject));
		    return queryOver.List<IPropertyType>().Select(elem => session.UnproxyEntity<IPropertyType>(elem)).ToList<IPropertyType>();
	    }

		/// <summary>
		/// Collects all projects which are contained in the value stream of this portfolio or subordinated to this value stream.
		/// </summary>
		public static List<Project> GetRecursiveValueStreamProjects(this Project contextPortfolio)
		{
			// Value streams without a ValueStreamProject are skipped; Distinct keeps a project
			// reached through several streams only once.
			return GetRecursiveValueStreams(contextPortfolio).Where(v => v.ValueStreamProject != null).Select(v => v.ValueStreamProject).Distinct().ToList();
		}

		/// <summary>
		/// Collects all value streams which are contained (or indirect contained via a value stream) in this project
		/// </summary>
		public static List<ValueStream> GetRecursiveValueStreams(this Project contextPortfolio)
		{
			// Collected depth-first in pre-order: a value stream precedes those found through its
			// project.
			var valueStreams = new List<ValueStream>();
			AddRecursiveValueStreams(valueStreams, contextPortfolio);
			return valueStreams;
		}

		/// <summary>
		/// Recurses into each newly found value stream's project; the Contains check prevents
		/// revisiting a stream, so cycles between streams and projects terminate.
		/// </summary>
		private static void AddRecursiveValueStreams(List<ValueStream> valueStreams, Project portfolio)
		{
			foreach (var v in portfolio.ContainedValueStreams)
			{
				if (!valueStreams.Contains(v))
				{
					valueStreams.Add(v);
					if (v.ValueStreamProject != null)
					{
						AddRecursiveValueStreams(valueStreams, v.ValueStreamProject);
					}
				}
			}
		}

		public static EntityDuplicationSettings GetDuplicationSettingsForEntityType(this Project contextProject, RiaSession session, string entityTypeFullName)
		{
			// Passes null on when no RiaSession is given, otherwise its underlying NHibernate
			// session.
			return contextProject.GetDuplicationSettingsForEntityType(session != null ? session.GetNHibernateSession() : null, entityTypeFullName);
		}

		public static EntityDuplicationSettings GetDuplicationSettingsForEntityType(this Project contextProject, ISession session, string entityTypeFullName)
		{
			// Matches on the entity type's full name and this project.
			IList<EntityDuplicationSettings> list = session.CreateCriteria(typeof(EntityDuplicationSettings))
											  .Add(Restrictions.Eq("EntityTypeName", entityTypeFullName))
											  .Add(Restrictions.Eq("Project", contextProject))
											  .List<EntityDuplicationSettings>();
			// When several settings match, the first in list order is returned; none gives null.
			if (list.Count > 0)
			{
				return list[0];
			}
			return null;
		}
	}
}
