using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods for IClass revisions. Besides the delegated lookups shared with the other
    /// entity types, this class has an overload on IClassRevision that runs its own HQL and leaves
    /// out Update revisions.
    /// </summary>
    public static class IClassRevisionExtension
    {


      /// <summary>
      /// Funkcija za vracanje revizije IClass entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IClassRevision GetRevisionByRevisionPointId(this IClass entity, RiaSession session, long revisionPointId)
      {
         // Unwraps the NHibernate session for the ISession overload. A null RiaSession fails here,
         // because it is not checked first.
         ISession us = session.GetNHibernateSession();         
         return GetRevisionByRevisionPointId(entity,us,revisionPointId);
      }   

      /// <summary>
      /// Funkcija za dobavljanje svih revizija IClass Entiteta, u opsegu [startRevisionTime, endRevisionTime].          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="startRevisionTime"> Vreme od kog trazimo revizije.</param>
      /// <param name="endRevisionTime"> Vreme do kog trazimo revizije.</param>
      public static ReadOnlyCollection<IClassRevision> GetRevisionsByRevisionTime(this IClass entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {         
         // Both arguments are validated before the query service is reached.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         if(session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }
     
         // Matches by entity.Uuid, while the point and last-revision lookups match by entity.Id.
         return RevisionQueryService.GetRevisionsByRevisionTime<IClassRevision>(session.GetNHibernateSession(), "IClassRevision", "IClassRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
      }         

      /// <summary>
      /// Funkcija za vracanje revizije IClass entiteta u za odredjeni revizioni poen.
      /// </summary>        
      /// <param name="entity"> Trazeni entitet. </param>            
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="revisionPointId"> Id trenutne revizije poena. </param>            
      /// <returns> Revizija entiteta za zadati revizioni poen. </returns>   
      public static IClassRevision GetRevisionByRevisionPointId(this IClass entity, ISession session, long revisionPointId)
      {
         // Only the entity is checked; the ISession is passed through as given.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         // The order of the strings is: entity name, owner Id column, revision point column.
         return RevisionQueryService.GetRevisionByRevisionPointId<IClassRevision>(session, "IClassRevision", "IClassId", "IClassRevisionPointId", entity.Id, revisionPointId);
      }         

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IClass Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IClassRevision GetLastRevision(this IClass entity, RiaSession session)
      {
         // Delegates to the ISession overload, which validates the entity.
         ISession us = session.GetNHibernateSession();
         return GetLastRevision(entity, us);
      }   

      /// <summary>
      /// Funkcija za dobavljanje poslednjih revizija IClass Entiteta          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>                       
      public static IClassRevision GetLastRevision(this IClass entity, ISession session)
      {

         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }
      
         // The service picks the latest revision by the revision point column named here.
         return RevisionQueryService.GetLastRevision<IClassRevision>(session, "IClassRevision", "IClassId", "IClassRevisionPointId", entity.Id);
      }   
                  
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>            
      public static IEnumerable<IClassRevision> GetDeletedEntities(this IClass entity, RiaSession session, Guid systemUuid)
      {
         // The session is checked before delegating, so the next overload gets a non-null
         // RiaSession.
         if (session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         // The literal 0 converts to long, which selects the RiaSession overload with a start
         // point.
         return GetDeletedEntities(entity, session, 0, systemUuid);
      }   
      
      
      /// <summary>
      ///   Funkcija za dobavljanje obrisanih Entitety(po type-u) u RevisionPoint-u od prosledjene id trenutne revizije
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo izbrisane.</param>                  
      /// <param name="session"> NHibernate sesija. </param>
      /// <param name="systemUuid"> Uuid trenutnog sistema. </param>
      /// <returns> Lisu obrisanih RevisionPoint-a. </returns>                        
      public static IEnumerable<IClassRevision> GetDeletedEntities(this IClass entity, ISession session, Guid systemUuid)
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
      public static IEnumerable<IClassRevision> GetDeletedEntities(this IClass entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
      {
         // Must run before GetNHibernateSession is called on the session.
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
      public static IEnumerable<IClassRevision> GetDeletedEntities(this IClass entity, ISession session, long startRevisionPointId, Guid systemUuid)
      {
         // The entity instance is unused. The type strings, the start point and systemUuid alone
         // decide the result.
         return RevisionQueryService.GetDeletedEntities<IClassRevision>(session, "IClassRevision", "IClassRevisionPointId", startRevisionPointId, systemUuid);
      }   
         

      /// <summary>
      /// Funkcija za dobavljanje revizija IClass Entiteta (bez revizija izmene), u opsegu [startRevisionTime, endRevisionTime].          
      /// </summary>
      /// <param name="entity"> Entitet kojima trazimo revizije.</param>           
      /// <param name="session"> NHibernate sesija trenutnog External login-a. </param>            
      /// <param name="startRevisionTime"> Vreme od kog trazimo revizije.</param>
      /// <param name="endRevisionTime"> Vreme do kog trazimo revizije.</param>
      /// <returns> Revizije entiteta u zadatom opsegu, bez revizija izmene.</returns>     
      public static ReadOnlyCollection<IClassRevision> GetRevisionsByRevisionTime(this IClassRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {         
         // This overload extends IClassRevision, so given one revision it returns the other
         // non-Update revisions of the same element, matched by Uuid.
         if (entity == null)
         {
            throw new ArgumentException("Entity cannot be null.", "entity");
         }

         if(session == null)
         {
            throw new ArgumentException("RiaSession cannot be null.", "session");
         }

         // Equal start and end times are allowed and select only revision points at exactly that
         // instant.
         if (startRevisionTime > endRevisionTime)
         {
            throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
         }

         // Dates before SqlDateTime.MinValue cannot be stored in a SQL Server datetime, so they
         // are rejected before the query runs. The end time is checked only against the start
         // time, and any end value at or after the start passes.
         if (startRevisionTime < SqlDateTime.MinValue)
         {
            throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
         }

         // Both time bounds are inclusive. Revisions are ordered by revision point id rather than
         // by time, so the order follows the sequence of revision points.
         string strQuery = "from IClassRevision as rev " + Environment.NewLine;
         strQuery += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
         strQuery += "      rev.IClassRevisionPointId in (" + Environment.NewLine;
         strQuery += "          select rp.Id" + Environment.NewLine;
         strQuery += "          from RevisionPoint as rp" + Environment.NewLine;
         strQuery += "          where (rp.Time >= :startTime and" + Environment.NewLine;
         strQuery += "                 rp.Time <= :endTime))" + Environment.NewLine;
         strQuery += "order by rev.IClassRevisionPointId";

         // Vozimo query i dobavljam listu rezultata
         IList<IClassRevision> listRevisions = session.GetNHibernateSession().CreateQuery(strQuery)
                                     .SetParameter("entityUuid", entity.Uuid)
                                     .SetParameter("startTime", startRevisionTime)
                                     .SetParameter("endTime", endRevisionTime)
                                     .List<IClassRevision>();


         // Vracam readOnly listu revizija koji nisu nastali izmenom
         return new ReadOnlyCollection<IClassRevision>(listRevisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Update).ToList());
      }         
                  
            
    }
}
