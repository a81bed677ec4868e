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
    /// Extension methods that read IAggregation revisions. They forward to RevisionQueryService
    /// with the entity name "IAggregationRevision" and its column names, which must stay in step
    /// with the NHibernate mapping.
    /// </summary>
    public static class IAggregationRevisionExtension
    {


      /// <summary>
      /// Funkcija za vracanje revizije IAggregation entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IAggregationRevision GetRevisionByRevisionPointId(this IAggregation entity, RiaSession session, long revisionPointId)
      {
         // Unwraps the NHibernate session for the ISession overload. A null RiaSession fails here,
         // because it is not checked first.
         ISession us = session.GetNHibernateSession();         
         return GetRevisionByRevisionPointId(entity,us,revisionPointId);
      }   

      /// <summary>
      /// Funkcija za dobavljanje svih revizija IAggregation Entiteta, u opsegu [startRevisionTime, endRevisionTime].          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="startRevisionTime"> Vreme od kog trazimo revizije.</param>
      /// <param name="endRevisionTime"> Vreme do kog trazimo revizije.</param>
      public static ReadOnlyCollection<IAggregationRevision> GetRevisionsByRevisionTime(this IAggregation entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {         
         // Both arguments are validated before any query is attempted.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         if(session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }
     
         // The time-range query keys on entity.Uuid, whereas the Id-based lookups below key on
         // entity.Id.
         return RevisionQueryService.GetRevisionsByRevisionTime<IAggregationRevision>(session.GetNHibernateSession(), "IAggregationRevision", "IAggregationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
      }         

      /// <summary>
      /// Funkcija za vracanje revizije IAggregation entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IAggregationRevision GetRevisionByRevisionPointId(this IAggregation entity, ISession session, long revisionPointId)
      {
         // Only the entity is checked; the session goes to the service unchanged.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         // The order of the strings is: entity name, owner Id column, revision point column.
         return RevisionQueryService.GetRevisionByRevisionPointId<IAggregationRevision>(session, "IAggregationRevision", "IAggregationId", "IAggregationRevisionPointId", entity.Id, revisionPointId);
      }         

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IAggregation Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IAggregationRevision GetLastRevision(this IAggregation entity, RiaSession session)
      {
         // Delegates to the ISession overload, which checks the entity.
         ISession us = session.GetNHibernateSession();
         return GetLastRevision(entity, us);
      }   

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IAggregation Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IAggregationRevision GetLastRevision(this IAggregation entity, ISession session)
      {

         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }
      
         // The latest revision is chosen by the service using the revision point column given
         // here.
         return RevisionQueryService.GetLastRevision<IAggregationRevision>(session, "IAggregationRevision", "IAggregationId", "IAggregationRevisionPointId", entity.Id);
      }   
                  
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>            
      public static IEnumerable<IAggregationRevision> GetDeletedEntities(this IAggregation entity, RiaSession session, Guid systemUuid)
      {
         // The session is checked up front so the delegated call never receives a null RiaSession.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         // The literal 0 converts to long and selects the RiaSession overload with a start point.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
      
      
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>                        
      public static IEnumerable<IAggregationRevision> GetDeletedEntities(this IAggregation entity, ISession session, Guid systemUuid)
      {
         // Uses the same default start point of 0.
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
      public static IEnumerable<IAggregationRevision> GetDeletedEntities(this IAggregation entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
      {
         // Must precede the GetNHibernateSession call on the session.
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
      public static IEnumerable<IAggregationRevision> GetDeletedEntities(this IAggregation entity, ISession session, long startRevisionPointId, Guid systemUuid)
      {
         // The entity instance is not part of the query. The result depends only on the type
         // strings, the start point and systemUuid.
         return RevisionQueryService.GetDeletedEntities<IAggregationRevision>(session, "IAggregationRevision", "IAggregationRevisionPointId", startRevisionPointId, systemUuid);
      }   
            
    }
}
