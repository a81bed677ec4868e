/*
 * Defines the exception thrown by RejectWithException when a check fails. The serialization
 * constructor lets instances be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert
{
	[Serializable()]
	public class AssertionViolation : ApplicationException
	{
		public AssertionViolation()
			: base()
		{
		}

		public AssertionViolation(string message) : base(message)
		{
		}

		public AssertionViolation(SerializationInfo si, StreamingContext sc)
			: base(si, sc)
		{
		}
	}
}
