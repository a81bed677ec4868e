/*
 * Turns exceptions and view-controller errors into entries on the output panel and in the log, and
 * raises NewError after each one. AddError(Exception) logs the exception, maps it to a
 * MultiUserError, SemanticError or GeneralError, and hands the result to
 * AddError(IViewControllerError) on the static Instance. That method logs again and forwards the
 * error to OutputProvider.Instance. The static constructor creates Instance, but it can be
 * replaced, so the mapped error goes to whichever object is Instance at that moment. Exception
 * logging depends on a configuration flag that is read once and cached.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using Ixtevo.RiaFramework.RiaServiceInterface;
using log4net;

namespace Ixtevo.RiaFramework.RiaViewModel
{
	public class ErrorProvider
	{
		public delegate void NewErrorHandler();
		public event NewErrorHandler NewError;

		// Allow injection of custom implementation.
		public static ErrorProvider Instance { get; set; }

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ErrorProvider));
		/// <summary>
		/// Cached value of the LogServiceExceptions setting. Null means it has not been read yet;
		/// once set, it is never read again for the life of the process.
		/// </summary>
		private static bool? _logExceptions = null;

		static ErrorProvider()
		{
			Instance = new ErrorProvider();
		}

		public virtual void AddError(Exception exception)
		{
			if (exception is null) return;

			LogError("The following error was displayed in ErrorProvider.", exception);

			if (exception is MultiUserException multiUserException)
			{
				AddErrorBasedOnMultiUserExceptionKind(multiUserException);
			}
			else if (exception is SemanticException semException)
			{
				Instance.AddError(new SemanticError(semException.Key, semException, semException.Details));
			}
			else
			{
				Instance.AddError(new GeneralError(exception, string.Empty));
			}

			// The forwarded AddError call above also raises NewError, so when this object is
			// Instance, subscribers are notified twice for one exception.
			NewError?.Invoke();
		}

		/// <summary>
		/// Each listed kind uses the exception's own message when it is non-empty, and a fixed text
		/// otherwise. Any other kind adds no error, although the caller still raises NewError.
		/// </summary>
		private static void AddErrorBasedOnMultiUserExceptionKind(MultiUserException multiUserException)
		{
			switch (multiUserException.Kind)
			{
				case MultiUserExceptionKind.EntityDeleted:
					if (string.IsNullOrEmpty(multiUserException.Message))
					{
						Instance.AddError(new MultiUserError("Entity deleted by another user."));
						break;
					}

					Instance.AddError(new MultiUserError(multiUserException.Message));
					break;

				case MultiUserExceptionKind.ParentEntityDeleted:
					if (string.IsNullOrEmpty(multiUserException.Message))
					{
						Instance.AddError(new MultiUserError("Parent deleted by another user."));
						break;
					}

					Instance.AddError(new MultiUserError(multiUserException.Message));
					break;

				case MultiUserExceptionKind.EntityVersionConflict:
					if (string.IsNullOrEmpty(multiUserException.Message))
					{
						Instance.AddError(new MultiUserError("Entity modified by another user."));
						break;
					}

					Instance.AddError(new MultiUserError(multiUserException.Message));
					break;

                case MultiUserExceptionKind.ElementLockByAnotherUser:
                    if (string.IsNullOrEmpty(multiUserException.Message))
                    {
                        Instance.AddError(new MultiUserError("Entity is locked by another user."));
                        break;
                    }

                    Instance.AddError(new MultiUserError(multiUserException.Message));
                    break;
            }
		}

		public virtual void AddError(IViewControllerError error)
		{
			if (error is null) return;

			LogError(string.Format("The following error was displayed in ErrorProvider. {0}: ", error.GetType().Name), error);
			OutputProvider.Instance.AddError(error);

			NewError?.Invoke();
		}

		/// <summary>
		/// Unlike LogError(string, Exception), this overload does not check the
		/// LogServiceExceptions setting; it hands the error and the current stack trace to the
		/// logger on every call.
		/// </summary>
		protected void LogError(string message, IViewControllerError error)
		{
			var stackTrace = string.Empty;

			try
			{
				stackTrace = new StackTrace().ToString();
			}
			catch
			{
			} //ignore

			_logger.ErrorFormat("{0}{1}{2}{1}{3}", message, Environment.NewLine, error, stackTrace);
		}

		public void LogError(string message, Exception exception)
		{
			// A missing or non-boolean setting lands in the catch and turns exception logging off
			// for the rest of the process.
			if (_logExceptions == null)
			{
				try
				{
					AppSettingsReader reader = new AppSettingsReader();
					_logExceptions = (bool)reader.GetValue("LogServiceExceptions", typeof(bool));
				}
				catch
				{
					_logExceptions = false;
				}
			}

			if (_logExceptions == true)
			{
				if (exception == null)
				{
					var stackTrace = string.Empty;

					try
					{
						stackTrace = new StackTrace().ToString();
					}
					catch
					{
					} //ignore

					_logger.ErrorFormat("{0}{1}{2}", message, Environment.NewLine, stackTrace);
				}
				else
				{
					_logger.Error(message, exception);
				}
			}
		}
	}
}
