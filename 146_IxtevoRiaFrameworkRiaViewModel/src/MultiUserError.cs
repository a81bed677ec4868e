/*
 * Error entry for multi-user conflicts: a message plus, when built from an exception, that
 * exception's inner chain wrapped as a GeneralError.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaViewModel
{
	public class MultiUserError : IViewControllerError
	{
		public string Message { get; private set; }

		public GeneralError InnerError { get; private set; }

		public MultiUserError(string message)
		{
			Message = message;
		}

		public MultiUserError(Exception exception)
			: this(exception.Message)
		{
			if (exception.InnerException != null)
				InnerError = new GeneralError(exception.InnerException);
		}

		public override string ToString()
		{
			return String.Join(Environment.NewLine, DetailErrorFragments);
		}

		public List<string> DetailErrorFragments
		{
			get
			{
				var result = new List<string>();
				// Message is added even when it is null or blank, unlike GeneralError, which skips
				// blank parts.
				result.Add(Message);

				if (InnerError != null)
					result.Add(InnerError.ToString());

				return result;
			}
		}
	}
}
