namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  /// <summary>
  /// Defines helper methods for ProcessStateMachineAnyStateNode.
  /// </summary>
  public static class ProcessStateMachineAnyStateNodeRevisionExtension
  {
    /// <summary>
    /// Returns specific revision of the element.
    /// </summary>
    /// <param name="wrapper">The entity wrapper to access.</param>
    /// <param name="session">The RiaServices session to use.</param>
    /// <param name="revisionPointId">The revision point id.</param>
    /// <returns>The revision, or null.</returns>
    /// <exception cref="ArgumentException">When wrapper is null.</exception>
    /// <exception cref="ArgumentException">When session is null.</exception>
    /// <exception cref="ArgumentException">When revisionPointId is not set.</exception>
    //---REGION integration: CUSTOM CODE BEFORE METHOD GetRevisionByRevisionPointId##AA/7TTJU/ECStA3YlgxOKg##Begin---//
    //---END REGION---//
    public static ProcessStateMachineAnyStateNodeRevision GetRevisionByRevisionPointId(
      this ProcessStateMachineAnyStateNode wrapper, RiaSession session, long revisionPointId)
    {
      // All three checks throw ArgumentException, not ArgumentNullException, as the documented
      // exceptions state.
      if (wrapper == null)
      {
        throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new System.ArgumentException("RiaSession cannot be null.", "session");
      }

      // Zero is treated as "not set"; any other value, including a negative one, is passed on to
      // the lookup.
      if (revisionPointId == 0)
      {
        throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }
      //---REGION integration: CUSTOM CODE AFTER METHOD PARAMETER VERIFICATION GetRevisionByRevisionPointId##0DV2PhchqE6/uN8QPDSB6Q---//
      //---END REGION---//

      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // A revision of another subtype is treated as not found and gives null, as does a missing
      // revision.
      var result = revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode"
        ? new ProcessStateMachineAnyStateNodeRevision(session, revision)
        : null;
      return result;
    }

    /// <summary>
    /// Returns revisions between given dates.
    /// </summary>
    /// <param name="wrapper">The entity wrapper to access.</param>
    /// <param name="session">The RiaServices session to use.</param>
    /// <param name="startRevisionTime">The start time for the fetching.</param>
    /// <param name="endRevisionTime">The stop time for the fetching.</param>
    /// <returns>A list of revisions.</returns>
    /// <exception cref="ArgumentException">When wrapper is null.</exception>
    /// <exception cref="ArgumentException">When session is null.</exception>
    /// <exception cref="ArgumentException">wrong time order.</exception>
    //---REGION integration: CUSTOM CODE BEFORE METHOD GetRevisionsByRevisionTime##tdDObSSM9UmEeLP9YxYfRg##Begin---//
    //---END REGION---//
    public static IList<ProcessStateMachineAnyStateNodeRevision> GetRevisionsByRevisionTime(
      this ProcessStateMachineAnyStateNode wrapper,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (wrapper == null)
      {
        throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new System.ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal start and end times are allowed; only a start later than the end is rejected.
      if (startRevisionTime > endRevisionTime)
      {
        throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }
      //---REGION integration: CUSTOM CODE AFTER METHOD PARAMETER VERIFICATION GetRevisionsByRevisionTime##SVlRC8rYakmIevlq/K7W1g---//
      //---END REGION---//

      IList<ProcessStateMachineAnyStateNodeRevision> result = new List<ProcessStateMachineAnyStateNodeRevision>();
      // A wrapper with no instance gives an empty list rather than an exception.
      if (wrapper.Instance == null)
      {
        return result;
      }
      
      // Revisions whose subtype is not the any state node are dropped, so the list may hold fewer
      // entries than the underlying query returned; the query's order is kept.
      foreach (var geEl in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
        .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode"))
      {
        result.Add(new ProcessStateMachineAnyStateNodeRevision(session, geEl));
      }

      return result;
    }
    //---REGION integration: CUSTOM CODE AFTER METHOD GetRevisionsByRevisionTime##ba4LtSXfvEGNffIghZl0LQ---//
    //---END REGION---//
  }
}
