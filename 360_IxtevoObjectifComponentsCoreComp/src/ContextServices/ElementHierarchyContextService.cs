/*
 * Keeps an in-memory list of project and organization context entries, each pairing a context id
 * with a hierarchical owner id, and uses it to find which context a hierarchical id belongs to.
 * InitCache opens its own session and loads projects and organizations as entity entries. It then
 * adds revision rows from a raw SQL union whose owner ids are not yet present, and swaps the
 * finished bag in atomically. RefreshCache rebuilds at once when the current thread has no
 * session; otherwise it waits for that session's next commit. Lookups read whichever bag is
 * current without locking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ContextServices
{
	public class ElementHierarchyContextService : IContextService
	{
		public bool HasItems => _hierarchicalOwnerIdContextCache?.Any() ?? false;

		public bool ContainsContextId(long contextId)
		{
			if(contextId<=0)
				return false;
			if(!HasItems)
				return false;
			// This is a linear scan that matches entity and revision entries alike, whatever their
			// EntityIdKind.
			return _hierarchicalOwnerIdContextCache!.Any(info => info.Id == contextId);
		}

		public bool TryGetElementContextInfo(long contextId, EntityIdKind entityIdKind, out ContextElementInfo? contextElementInfo)
		{
			if(contextId<=0)
			{
				contextElementInfo = null;
				return false;
			}
			if(!HasItems)
			{
				contextElementInfo = null;
				return false;
			}
			// Both id and kind must match, so the same number stored under the other kind is not
			// returned.
			contextElementInfo = _hierarchicalOwnerIdContextCache!.FirstOrDefault(info => info.Id == contextId && info.EntityIdKind == entityIdKind);
			return contextElementInfo is not null;
		}

		public void InitCache()
		{
			Stopwatch stopwatch = new Stopwatch();

			_logger.Info("Building ElementHierarchyContextCache");
			try
			{
				// The cache is built into a local and then published with Interlocked.Exchange, so
				// readers never see a half-filled bag; if building throws, the previous cache
				// stays in place.
				ConcurrentBag<ContextElementInfo>? hierarchicalOwnerIdContextCache = null;
				using(var session = new RiaSession(new SessionInfo()))
				{
					stopwatch.Start();
					hierarchicalOwnerIdContextCache = CreateCache(session);
					stopwatch.Stop();
				}
				Interlocked.Exchange(ref _hierarchicalOwnerIdContextCache, hierarchicalOwnerIdContextCache);
				TimeSpan ts = TimeSpan.FromTicks(stopwatch.Elapsed.Ticks);
				_logger.Info($"Building StereoTypeAccessScope finished ({ts.Seconds}s {ts.Milliseconds:D3}ms)");
			}
			catch(Exception e)
			{
				// Failures are logged only as warnings, and callers keep working against the old
				// cache.
				_logger.Warn(e.Message, e);
			}
			stopwatch.Reset();
		}

		private const string ProjectContextName = "Project";
		private const string OrganizationContextName = "Organization";
		private static readonly string RevisionContextQuery;

		static ElementHierarchyContextService()
		{
			var sb = new StringBuilder();
			// Each row carries a context id, an owner id and a literal whose text matches a
			// ContextKind name, which AddRevisionsToCache parses back into the enum.
			sb.AppendLine("SELECT DISTINCT org.OrganizationID, er.HierarchicalOwnerId, 'Organization'");
			sb.AppendLine("FROM OrganizationRevision org");
			sb.AppendLine("JOIN IElementRevision er ON er.IElementRevisionID = org.OrganizationRevisionID");
			sb.AppendLine("UNION");
			sb.AppendLine("SELECT DISTINCT pr.ProjectID, er.HierarchicalOwnerId, 'Project'");
			sb.AppendLine("FROM ProjectRevision pr");
			sb.AppendLine("JOIN IElementRevision er ON er.IElementRevisionID = pr.ProjectRevisionID");
			RevisionContextQuery = sb.ToString();
		}

		public void RefreshCache()
		{
			// This takes the first session registered for this managed thread, or Guid.Empty when
			// there is none.
			Guid currentSessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();
			if(currentSessionId != Guid.Empty)
			{
				// If an id is found but the session cannot be resolved, neither a rebuild nor a
				// subscription happens.
				if(RiaSession.TryGetRiaSession(currentSessionId, out var session) )
					SubscribeRefreshEvent(session!);
			}
			else
				InitCache();
		}

		private void SubscribeRefreshEvent(RiaSession currentSession)
		{
			// Removing before adding keeps at most one subscription per session, so repeated
			// RefreshCache calls inside one transaction still trigger a single rebuild.
			currentSession.AfterTransactionCommitEvent -= ContextService_AfterTransactionCommitEvent;
			currentSession.AfterTransactionCommitEvent += ContextService_AfterTransactionCommitEvent;
		}

		private void ContextService_AfterTransactionCommitEvent(RiaSession sender, EventArgs e)
		{
			if(sender == null)
				return;
			try
			{
				// InitCache catches its own failures inside its try, so this catch only sees
				// exceptions raised outside that block.
				InitCache();
			}
			catch(Exception ex)
			{
				_logger.Error(ex.Message, ex);
			}
			finally
			{
				// The handler unsubscribes after each run, so it fires once per RefreshCache; a
				// later refresh subscribes again.
				sender.AfterTransactionCommitEvent -= ContextService_AfterTransactionCommitEvent;
			}
		}

		private ConcurrentBag<ContextElementInfo> _hierarchicalOwnerIdContextCache = new ConcurrentBag<ContextElementInfo>();
		private static readonly string ElementFullTypeName = typeof(IElement).FullName;
		private static readonly ILog _logger = LogManager.GetLogger(typeof(ElementHierarchyContextService));

		private ConcurrentBag<ContextElementInfo> CreateCache(RiaSession session)
		{
			var nhibernateSession = session.GetNHibernateSession();

			var projects = GetElements<Project>(nhibernateSession);
			var organizations = GetElements<Organization>(nhibernateSession);

			var newCache = new List<ContextElementInfo>();
			// This set holds every owner id already cached. Revision rows whose owner id is in it
			// are skipped, while entity entries are always added.
			var uniqueHids = new HashSet<string>();

			foreach(var project in projects)
				AddItemToCache(newCache, uniqueHids, project, ContextKind.Project);

			foreach(var organization in organizations)
				AddItemToCache(newCache, uniqueHids, organization, ContextKind.Organization);

			// Revisions are added after entities, so an entity entry wins over a revision row with
			// the same owner id.
			AddRevisionsToCache(nhibernateSession, newCache, uniqueHids);

			return new ConcurrentBag<ContextElementInfo>(newCache);
		}

		private void AddItemToCache(List<ContextElementInfo> newCache, HashSet<string> uniqueHids, IElement elementToAdd, ContextKind contextKind)
		{
			var info = new ContextElementInfo
			{
				Id = elementToAdd.Id,
				HierarchicalOwnerId = elementToAdd.HierarchicalOwnerId,
				ContextKind = contextKind,
				EntityIdKind = EntityIdKind.Entity
			};
			uniqueHids.Add(elementToAdd.HierarchicalOwnerId);
			newCache.Add(info);
		}

		private void AddRevisionsToCache(ISession nhSession, List<ContextElementInfo> cache, HashSet<string> uniqueHids)
		{
			try
			{
				var queryResult = nhSession.CreateSQLQuery(RevisionContextQuery).List();
				foreach(var entry in queryResult.OfType<object[]>())
				{
					// The cast expects column 0 as a long. If it throws, the loop ends, the empty
					// catch swallows the error, and the rows added so far remain.
					var id = (long)entry.GetValue(0);
					if(entry.GetValue(1) is not string hierarchicalOwnerId)
						continue;
					if(string.IsNullOrWhiteSpace(hierarchicalOwnerId))
						continue;
					if(uniqueHids.Contains(hierarchicalOwnerId))
						continue;


					// 'Project' parses to ContextKind.Project; any unrecognised or null value
					// falls back to ContextKind.None.
					if(!Enum.TryParse(entry.GetValue(2) as string,out ContextKind contextKind))
						contextKind = ContextKind.None;
					var contextInfo = new ContextElementInfo
					{
						Id = id,
						HierarchicalOwnerId = hierarchicalOwnerId,
						ContextKind = contextKind,
						EntityIdKind = EntityIdKind.EntityRevision
					};
					// Recording the owner id here also drops later rows with the same id, so the
					// first row returned wins.
					uniqueHids.Add(hierarchicalOwnerId);
					cache.Add(contextInfo);
				}
			}
			catch
			{ }
		}

		private IList<TType> GetElements<TType>(ISession nhibernateSession) where TType : IElement
		{
			return nhibernateSession.CreateCriteria<TType>().List<TType>().ToList();
		}

		public bool TryGetContextId(string hierarchicalOwnerId, out long contextId, out ContextKind contextKind)
		{
			contextId = 0;
			contextKind = ContextKind.None;
			if(string.IsNullOrEmpty(hierarchicalOwnerId))
				return false;

			// Entries whose owner id is a prefix of the input are candidates. A longer prefix
			// sorts after its own shorter prefix, so descending order picks the deepest one: for
			// input "A.B.C" with entries "A" and "A.B", "A.B" is chosen.
			var result = _hierarchicalOwnerIdContextCache!
				.Where(info => hierarchicalOwnerId.StartsWith(info.HierarchicalOwnerId))
				.OrderByDescending(info => info.HierarchicalOwnerId)
				.FirstOrDefault();
			if(result is null)
				return false;
			contextId = result.Id;
			contextKind = result.ContextKind;
			// A matching entry with Id 0 still reports failure.
			return contextId!=0;
		}

		public bool IsValidContextForHierarchicalId(long contextId, string? hierarchicalId)
		{
			// A context id of 0 places no restriction, so every hierarchical id is accepted.
			if(contextId == 0)
				return true;

			if(string.IsNullOrEmpty(hierarchicalId))
				return false;


			foreach(var contextInfo in _hierarchicalOwnerIdContextCache!.Where(info => info.Id == contextId))
			{
				// The check passes when either id is a prefix of the other. With context owner
				// "A.B", the ids "A.B.C" and "A" pass, but "A.X" does not.
				if(contextInfo.HierarchicalOwnerId.StartsWith(hierarchicalId)
					|| hierarchicalId.StartsWith(contextInfo.HierarchicalOwnerId))
					return true;
			}
			return false;
		}

		public TEntity? GetElementContext<TEntity>(RiaSession session, EntityId elementId) where TEntity : class
		{
			return GetElementContext<TEntity>(session,elementId, ContextSearchOption.None);
		}

		public TEntity? GetElementContext<TEntity>(RiaSession session, EntityId elementId,ContextSearchOption contextSearchOption) where TEntity : class
		{
			try
			{
				try
				{
					// Only element entities go through the session's context lookup. Any exception
					// falls through to the next strategy; a result of the wrong type returns null
					// directly.
					if(elementId.EntityIdKind == EntityIdKind.Entity && elementId.EntitySuperTypeId == ElementFullTypeName)
					{
						var element = EntityService.QueryEntity<IElement>(session, elementId);
						var contextResult = session.GetContextOrDefault(element!,contextSearchOption);
						return contextResult as TEntity;
					}
				}
				catch
				{}
				try
				{
					// Next, an explicit ContextId carried on the EntityId is tried.
					if(elementId.ContextId > 0)
					{
						var contextResult = EntityService.QueryEntity<IElement>(session, elementId.ContextId);
						if(contextResult != null)
							return contextResult as TEntity;
					}
				}
				catch
				{ }
				// As a last resort, the session's active project or organization is used; `as`
				// yields null when its type does not match.
				var orgOrProj = session.GetActiveProjectOrOrganisationFromSession();
				return orgOrProj as TEntity;


			}
			catch 
			{
				// The inner blocks swallow their own errors, so this catch mainly covers the final
				// fallback.
				return default;
			}
		}
	}
}
