/*
 * Holds an error as message, detail and stack-trace text, with an optional chain of inner errors
 * built from an exception's InnerException chain. DetailErrorFragments collects the non-blank
 * parts, and ToString joins them line by line, nesting each inner error's full text.
 */
using System.Collections.Generic;
using System;

namespace Ixtevo.RiaFramework.RiaViewModel
{
	public class GeneralError : IViewControllerError
	{
		public string Detail { get; private set; }

		public string Message { get; private set; }

		public string StackTrace { get; private set; }

		public GeneralError InnerError { get; private set; }

		public GeneralError(string message, string detail = "")
			: this(message, detail, string.Empty)
		{ }

		public GeneralError(string message, string detail, string stackTrace)
		{
			Message = message;
			Detail = detail;
			StackTrace = stackTrace;
		}

		public GeneralError(Exception exception)
			: this(exception, string.Empty)
		{ }

		/// <summary>
		/// Errors built from an exception keep StackTrace empty. For example, an exception "A"
		/// wrapping "B" gives a ToString of "A" and "B" on two lines.
		/// </summary>
		public GeneralError(Exception exception, string detail)
			: this(exception.Message, detail)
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

				if (!string.IsNullOrWhiteSpace(Message))
					result.Add(Message);

				if (!string.IsNullOrWhiteSpace(Detail))
					result.Add(Detail);

				if (!string.IsNullOrWhiteSpace(StackTrace))
					result.Add(StackTrace);

				if (InnerError != null)
					result.Add(InnerError.ToString());

				return result;
			}
		}
	}
}
