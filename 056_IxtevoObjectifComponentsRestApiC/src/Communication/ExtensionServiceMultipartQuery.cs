using log4net;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication
{
  /// <summary>
  /// Sends every added file as one multipart/form-data POST and returns the reply body as a string.
  /// </summary>
  internal class ExtensionServiceMultipartQuery : ExtensionServiceQuery
  {
    private class FileInfo
    {
      public string Name { get; set; }
      public Stream Content { get; set; }
    }

    internal ExtensionServiceMultipartQuery( ExtensionServiceConnection connection, IExtensionServiceResource resource )
      : base( connection, resource )
    {
    }

    private static readonly ILog _logger = LogManager.GetLogger( typeof( ExtensionServiceMultipartQuery ) );

    // Seems to have some issues with reductions in memory consumption during garbage collections unless statice HttpClient is used.
    private static readonly HttpClient _client = new HttpClient() { Timeout = new TimeSpan( 0, 0, 0, 0, -1 ) };

    private readonly Dictionary<string, FileInfo> _filesByKey = new Dictionary<string, FileInfo>();

    /// <summary>
    /// Добавляет файл для отправки. 
    /// </summary>
    /// <param name="key">Ключ файла.
    /// Этот ключ вместо имени файла используется сервером для адресации конкретного файла в одном конкретном запросе.</param>
    /// <param name="name">Полное имя файла.
    /// Если имя содержит путь к папке, на сервер отправляется только файловое имя без пути к папке.</param>
    /// <param name="fileContent">Поток с содержимым файла.</param>
    public void AddFile( string key, string name, Stream fileContent )
    {
      // Adding a second file under the same key replaces the first one, so each key reaches the
      // server at most once.
      _filesByKey[key] = new FileInfo() { Name = name, Content = fileContent };
    }

    protected internal override string InternalExecute()
    {
      var url = BuildUrl();

      // Without an explicit timeout the wait is 100 seconds, e.g. 100000 milliseconds.
      var timeout = TimeoutMillis.HasValue ? TimeSpan.FromMilliseconds( TimeoutMillis.Value ) : TimeSpan.FromSeconds( 100 );
      // Download timeout must prevent servant-side exceptions related to logging of exceptions.
      // Such exceptions are caused by attempts of MultipartDataParser to send error message back to Obgect.net.
      var fileDownloadMillis = TimeSpan.FromMilliseconds( 1000 );

      var responseString = string.Empty;
      try
      {
        using ( var multipartContent = new MultipartFormDataContent() )
        {
          // This must run before any part is added, because it edits the boundary parameter of
          // this content's own Content-Type header.
          FixMultipartBoundaryIssueOfHttpClient( multipartContent );

          foreach ( var file in _filesByKey )
          {
            var fileContent = new StreamContent( file.Value.Content );
            fileContent.Headers.ContentType = new MediaTypeHeaderValue( "application/octet-stream" );
            // Key and file name are wrapped in double quotes in the part's Content-Disposition
            // header.
            multipartContent.Add( fileContent, string.Format( "\"{0}\"", file.Key ), string.Format( "\"{0}\"", file.Value.Name ) );
          }

          _logger.Info( $"Sending HTTP request with multipart/form-data content containing {multipartContent.Count()} files. Timeout is set to {(long)timeout.TotalMilliseconds} milliseconds." );
          HttpResponseMessage response = null;
          // If the wait runs out, the request is cancelled and an error is raised.
          using ( var cancellation = new CancellationTokenSource( timeout ) )
          {
            response = _client.PostAsync( url, multipartContent, cancellation.Token ).Result;
          }
          _logger.Info( $"Sending HTTP request completed. {(response != null ? "Response" : "No response")} received." );

          if ( response != null )
          {
            // A non-success status throws HttpRequestException, which the WebException handler
            // below does not catch.
            response.EnsureSuccessStatusCode();

            _logger.Info( $"Reading HTTP response content." );
            // If reading takes longer than one second, an empty string is returned.
            response.Content.ReadAsStringAsync().ContinueWith( task => responseString = task.Result ).Wait( fileDownloadMillis );
            _logger.Info( $"Reading HTTP response content completed." );
          }
        }
      }
      catch ( WebException webException )
      {
        ProcessErrorResponse( webException );
        throw;
      }

      return responseString;
    }

    private void FixMultipartBoundaryIssueOfHttpClient( HttpContent httpContent )
    {
      // The boundary is looked up by its exact lowercase name, and the header is left as it is
      // when no boundary is present.
      var boundary = httpContent.Headers.ContentType.Parameters.FirstOrDefault( p => p.Name == "boundary" );
      // Server does complain to boundary string containing strings
      if ( boundary != null )
      {
        boundary.Value = boundary.Value.Replace( "\"", string.Empty );
      }
    }
  }
}
