using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that read IMethod revisions from the revision database. Every query is
    /// delegated to RevisionQueryService, passing the mapped entity name "IMethodRevision" and its
    /// column names as strings. These strings must match the NHibernate mapping exactly, because a
    /// typo only fails when the query runs.
    /// </summary>
    public static class IMethodRevisionExtension
    {


      /// <summary>
      /// Funkcija za vracanje revizije IMethod entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IMethodRevision GetRevisionByRevisionPointId(this IMethod entity, RiaSession session, long revisionPointId)
      {
         // Unwraps the NHibernate session behind the RiaSession so the ISession overload does the
         // actual lookup. The session is not null-checked here, so a null RiaSession fails on this
         // call.
         ISession us = session.GetNHibernateSession();         
         return GetRevisionByRevisionPointId(entity,us,revisionPointId);
      }   

      /// <summary>
      /// Funkcija za dobavljanje svih revizija IMethod Entiteta, u opsegu [startRevisionTime, endRevisionTime].          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="startRevisionTime"> Vreme od kog trazimo revizije.</param>
      /// <param name="endRevisionTime"> Vreme do kog trazimo revizije.</param>
      public static ReadOnlyCollection<IMethodRevision> GetRevisionsByRevisionTime(this IMethod entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {         
         // Both arguments are checked before any query is built, so a null argument surfaces as an
         // ArgumentException rather than a failure inside the query service.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         if(session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }
     
         // The time-range lookup matches on entity.Uuid, while the point and last-revision lookups
         // match on entity.Id. Revisions of the same element are therefore tied together by Uuid
         // in this query.
         return RevisionQueryService.GetRevisionsByRevisionTime<IMethodRevision>(session.GetNHibernateSession(), "IMethodRevision", "IMethodRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
      }         

      /// <summary>
      /// Funkcija za vracanje revizije IMethod entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IMethodRevision GetRevisionByRevisionPointId(this IMethod entity, ISession session, long revisionPointId)
      {
         // The ISession overload does the work for both session types. Only the entity is checked;
         // the session is passed through as given.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         // The three strings name the revision entity, the column holding the owning element's Id,
         // and the revision point column. They must be given in the order the service expects.
         return RevisionQueryService.GetRevisionByRevisionPointId<IMethodRevision>(session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", entity.Id, revisionPointId);
      }         

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IMethod Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IMethodRevision GetLastRevision(this IMethod entity, RiaSession session)
      {
         // Same unwrapping as the point lookup; the ISession overload checks the entity.
         ISession us = session.GetNHibernateSession();
         return GetLastRevision(entity, us);
      }   

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IMethod Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IMethodRevision GetLastRevision(this IMethod entity, ISession session)
      {

         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }
      
         // Which revision counts as last is decided by the service from the revision point column
         // passed here.
         return RevisionQueryService.GetLastRevision<IMethodRevision>(session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", entity.Id);
      }   
                  
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>            
      public static IEnumerable<IMethodRevision> GetDeletedEntities(this IMethod entity, RiaSession session, Guid systemUuid)
      {
         // The RiaSession is checked here, before delegating, so the overload it calls receives a
         // non-null session.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         // The literal 0 converts to long, so this resolves to the RiaSession overload that takes
         // a start point. Zero is the default start point for the deleted-element search.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
      
      
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>                        
      public static IEnumerable<IMethodRevision> GetDeletedEntities(this IMethod entity, ISession session, Guid systemUuid)
      {
         // Uses the same default start point of 0 as the RiaSession variant.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
                  

      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>      
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="startRevisionPointId"> Id trenutne revizije. </param> 
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>      
      public static IEnumerable<IMethodRevision> GetDeletedEntities(this IMethod entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
      {
         // The check must come before GetNHibernateSession, which would otherwise be called on
         // null.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
      }   
            
                 
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>            
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="startRevisionPointId"> Id trenutne revizije. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>      
      public static IEnumerable<IMethodRevision> GetDeletedEntities(this IMethod entity, ISession session, long startRevisionPointId, Guid systemUuid)
      {
         // The entity instance is not used in the query. Only the type, chosen through the entity
         // name and column strings, limits the result, together with the start point and
         // systemUuid, so any IMethod instance gives the same list.
         return RevisionQueryService.GetDeletedEntities<IMethodRevision>(session, "IMethodRevision", "IMethodRevisionPointId", startRevisionPointId, systemUuid);
      }   
            
    }
}
