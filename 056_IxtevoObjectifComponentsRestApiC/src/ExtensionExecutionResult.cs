/*
 * Wraps the string an extension handler returned and offers ways to read it: as raw text, as a
 * message, as one action or as a list of actions. Each reader returns null instead of throwing
 * when the text is empty or does not fit the shape asked for, and the same text can be read more
 * than one way.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface
{
	public class ExtensionExecutionResult
	{
		private readonly string _responseContent;

		private readonly ExtensionServiceContentSerializer _serializer = new ExtensionServiceContentSerializer();

		public ExtensionExecutionResult(string responseContent)
		{
			_responseContent = responseContent;
		}

		public bool HasValue()
		{
			return _responseContent != null;
		}

		public string AsRaw()
		{
			return _responseContent;
		}

		/// <summary>
		/// Plain text that is not a JSON object or array becomes an Info message. So 42 or Saved
		/// gives a message with that text, while {"a":1} fails the required message check and gives
		/// null.
		/// </summary>
		public ExtensionMessageResponse AsMessage()
		{
			if (string.IsNullOrEmpty(_responseContent))
			{
				return null;
			}
			try
			{
				var message = _serializer.Deserialize<ExtensionMessageResponse>(_responseContent);
				if (message.Message != null)
				{
					return message;
				}
			}
			catch
			{
				if (!IsValidJson(_responseContent))
				{
					return new ExtensionMessageResponse
					{
						Message = _responseContent,
						MessageType = ExtensionMessageResponseType.Info
					};
				}
			}
			return null;
		}

		public ExtensionActionResponse AsAction()
		{
			if (string.IsNullOrEmpty(_responseContent))
			{
				return null;
			}
			try
			{
				return _serializer.Deserialize<ExtensionActionResponse>(_responseContent);
			}
			catch { }
			return null;
		}

		public IEnumerable<ExtensionActionResponse> AsActionCollection()
		{
			if (string.IsNullOrEmpty(_responseContent))
			{
				return null;
			}
			try
			{
				var collection = _serializer.Deserialize<ExtensionActionCollectionResponse>(_responseContent);
				// An empty action list is returned as null, like a failed parse.
				if (collection.Actions != null && collection.Actions.Any())
				{
					return collection.Actions;
				}
			}
			catch { }
			return null;
		}

		private bool IsValidJson(string value)
		{
			if (value == null)
			{
				return false;
			}
			value = value.Trim();
			// Only text wrapped in braces or brackets goes on to be parsed, so bare scalars such
			// as 42 or true count as not JSON here.
			if ((!value.StartsWith("{") || !value.EndsWith("}")) && (!value.StartsWith("[") || !value.EndsWith("]")))
			{
				return false;
			}
			try
			{
				JToken.Parse(value);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
