/*
 * Serves clipboard copy, cut and validation commands by routing an operation id to a handler that
 * shapes the inputs and hands them to ClipboardExtensionFactory. Each handler expects the last
 * element of inputViewDatas to be a ResultViewData, whose string list selects the paste target
 * through GetClipboardTarget. Copy and cut pass every other input view data on as the items to
 * transfer. Validation instead gathers ClipboardValidationInputViewData entries, resolves each to
 * an element with its deviance ids and checks the target context first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	public class ClipboardService : IModelService
	{
		/// <summary>
		/// Dispatches on exact, case-sensitive string comparison; any other id throws rather than
		/// returning null.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if (operationId == "CopyEntities")
			{
				result = CopyEntities(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CutEntities")
			{
				result = CutEntities(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "ValidateClipboardEntities")
			{
				result = ValidateClipboardEntities(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				string msg = "Unknown operation id: {0}";
				throw new Exception(string.Format(msg, operationId));
			}
			return result;
		}

		/// <summary>
		/// The input order matters: callers put the clipboard items first and the ResultViewData
		/// carrying the target context ids last.
		/// </summary>
		public ViewData CopyEntities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var resultViewData = inputViewDatas.LastOrDefault() as ResultViewData;
			// An empty input sequence also ends here, since LastOrDefault then yields null, so at
			// least one element is guaranteed below.
			if (resultViewData == null)
			{
				throw new ArgumentException("devianceContextIdViewData is null");
			}

			var copyTargets = inputViewDatas.ToList();

			// Drops the trailing ResultViewData so only the clipboard items remain; with a single
			// input the list becomes empty.
			copyTargets.RemoveAt(inputViewDatas.Count() - 1);

			var targetEntity = GetClipboardTarget((contextEntity).CastToIElement(), resultViewData.StringListResult);
			
			var result = ClipboardExtensionFactory.ExecuteCopyForClipboardElements(session, targetEntity, copyTargets, filter);

			return result;
		}

		/// <summary>
		/// Mirrors CopyEntities step for step and differs only in calling the move operation of the
		/// factory.
		/// </summary>
		public ViewData CutEntities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var resultViewData = inputViewDatas.LastOrDefault() as ResultViewData;
			if (resultViewData == null)
			{
				throw new ArgumentException("devianceContextIdViewData is null");
			}

			var copyTargets = inputViewDatas.ToList();

			copyTargets.RemoveAt(inputViewDatas.Count() - 1);

			var targetEntity = GetClipboardTarget((contextEntity).CastToIElement(), resultViewData.StringListResult);
			
			var result = ClipboardExtensionFactory.ExecuteMoveForClipboardElements(session, targetEntity, copyTargets, filter);

			return result;
		}

		public ViewData ValidateClipboardEntities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var resultViewData = inputViewDatas.LastOrDefault() as ResultViewData;
			if (resultViewData == null)
			{
				throw new ArgumentException("devianceContextIdViewData is null");
			}

			// Inputs of other view data types, including the trailing ResultViewData, are ignored
			// by this filter.
			var inputs = inputViewDatas.OfType<ClipboardValidationInputViewData>();

			var contextDevianceContextEntities = resultViewData.StringListResult;

			var addClipboardItemAsVariant = resultViewData.BooleanResult;

			var parentEntity = (contextEntity).CastToIElement();

			var targetEntity = GetClipboardTarget(parentEntity, contextDevianceContextEntities);

			var sessionContext = session.GetContextOrDefault(targetEntity);

			// Proceeds if any one of four conditions holds: the target's session context is a
			// Project or an Organization, the item is added as a variant, or the target is a
			// ViewGroup. Otherwise it throws a message-key exception.
			if (!(sessionContext is Project || sessionContext is Organization || addClipboardItemAsVariant || targetEntity is ViewGroup))
			{
				throw new Exception("_MESSAGE_|CopyEntity_OrganizationContext_Exception");
			}

			var devianceForClipboardElements = new Dictionary<IElement, IEnumerable<EntityId>>();
			foreach (var input in inputs)
			{
				IElement copyTarget;
				// Items whose queried entity cannot be cast to IElement are skipped silently; if
				// two inputs resolve to equal elements, Dictionary.Add throws.
				if ((session.QueryEntity(input.ClipboardItemId)).TryCastToIElement(out copyTarget))
				{
					devianceForClipboardElements.Add(copyTarget, input.DevianceIds);
				}
			}

			var result = ClipboardExtensionFactory.ValidateTargetAndClipboardElements(session, targetEntity, devianceForClipboardElements, addClipboardItemAsVariant);

			return result;
		}

		/// <summary>
		/// When the relationship lookup returns null, the context element itself becomes the
		/// target.
		/// </summary>
		private IElement GetClipboardTarget(IElement targetEntity, IEnumerable<string> devianceContextIds)
		{
			return RelationshipHelper.GetRelationshipElement(targetEntity, devianceContextIds, false) ?? targetEntity;
		}
	}
}
