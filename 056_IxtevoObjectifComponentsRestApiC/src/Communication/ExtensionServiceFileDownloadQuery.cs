/*
 * Downloads the query's URL into a fresh temporary file and returns that file's path, using a
 * WebClient subclass that applies the timeout to each request it creates. A WebException is passed
 * to ProcessErrorResponse and then rethrown.
 */
using log4net;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication
{
  internal class ExtensionServiceFileDownloadQuery : ExtensionServiceQuery
  {
    internal ExtensionServiceFileDownloadQuery( ExtensionServiceConnection connection, IExtensionServiceResource resource )
      : base( connection, resource )
    {
    }

    private static readonly ILog _logger = LogManager.GetLogger( typeof( ExtensionServiceFileDownloadQuery ) );

    protected internal override string InternalExecute()
    {
      // Without TimeoutMillis the wait defaults to 100000 ms, that is 100 s.
      var timeout = TimeoutMillis.HasValue ? Convert.ToInt32( TimeoutMillis.Value ) : 100000;

      var url = BuildUrl();
      // GetTempFileName creates an empty file on disk, and DownloadFile overwrites it.
      var tempFile = Path.GetTempFileName();
      try
      {
        using ( var client = new ExtendedWebClient() { TimeoutMillis = timeout } )
        {
          _logger.Info( $"Sending HTTP file download request. Timeout is set to {timeout} milliseconds." );
          client.DownloadFile( url, tempFile );
          _logger.Info( $"Sending HTTP request completed. File received." );
        }
      }
      catch ( WebException webException )
      {
        ProcessErrorResponse( webException );
        // A bare throw keeps the original stack trace after the error response is processed.
        throw;
      }
      return tempFile;
    }
  }

  internal class ExtendedWebClient : WebClient
  {
    public int TimeoutMillis { get; set; }

    protected override WebRequest GetWebRequest( Uri address )
    {
      var req = base.GetWebRequest( address );
      if ( req != null )
      {
        // A non-positive value becomes -1, which WebRequest treats as an infinite timeout; for
        // example, 0 gives -1.
        req.Timeout = TimeoutMillis > 0 ? TimeoutMillis : -1;
      }
      return req;
    }
  }
}
