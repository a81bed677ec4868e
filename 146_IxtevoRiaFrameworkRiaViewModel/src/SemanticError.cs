using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel
{
  public class SemanticError : IViewControllerError
  {

    #region Construction

    public SemanticError(string key, string message, IEnumerable<string> details)
    {
      Key = key;
      Message = message;
      // The details are copied, so later changes to the caller's sequence do not reach this error;
      // a null sequence throws here.
      Details = new List<string>(details);
    }

    /// <summary>
    /// Message and inner error come from the exception through the chained constructor; only key
    /// and details are set here.
    /// </summary>
    public SemanticError(string key, Exception exception, IEnumerable<string> details)
      : this(exception)
    {
      Key = key;
      Details = new List<string>(details);
    }

    public SemanticError(Exception exception)
    {
      Message = exception.Message;

      // Only the direct inner exception is wrapped; deeper causes are left to GeneralError.
      InnerError = exception.InnerException != null ? new GeneralError(exception.InnerException) : null;
    }

    #endregion

    #region Properties

    public string Message { get; private set; }
    public string Key { get; private set; }
    public IList<string> Details { get; private set; }

    public GeneralError InnerError { get; private set; }

    #endregion

    /// <summary>
    /// Returns the details error messages' texts to be shown to the end user (e.g. in the Data Inspector).
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Empty fragments are already dropped, so an error with only a key yields just the "Key:
      // ..." line.
      return string.Join(Environment.NewLine, DetailErrorFragments);
    }

    /// <summary>
    /// The message, the key, the details and the inner error, each as one text fragment.
    /// </summary>
    public List<string> DetailErrorFragments
    {
      get
      {
        List<string> fragments = new List<string>();

        if (!string.IsNullOrWhiteSpace(Message))
        {
          fragments.Add(Message);
        }

        if (!string.IsNullOrWhiteSpace(Key))
        {
          fragments.Add(string.Format("Key: {0}", Key));
        }

        if (Details != null && Details.Any())
        {
          // All details form one fragment, so they stay together on consecutive lines in ToString.
          fragments.Add(string.Join(Environment.NewLine, Details));
        }

        if (InnerError != null)
        {
          fragments.Add(InnerError.ToString());
        }

        return fragments;
      }
    }
  }
}
