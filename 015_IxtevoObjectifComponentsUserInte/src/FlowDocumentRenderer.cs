/*
 * Converts a stored rich-text document into RTF text. The document is an XML wrapper: its first
 * child holds XAML flow content, and an ImagesReferenced list holds base64 images.
 * GetRtfFromFlowDocument passes the XML to LoadDocumentContent. That method parses the XAML into a
 * FlowDocument, decodes the images keyed by their Guid attribute, then walks every block and
 * inline. Each decoded image is put onto the Image control whose Uid matches. The finished
 * document is saved through a TextRange in RTF format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Image = System.Windows.Controls.Image;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon
{
	public static class FlowDocumentRenderer
	{
		#region rich text preview rendering

		/// <summary>
		/// Returns an empty string when the document cannot be loaded or the range cannot be saved
		/// as RTF. The thread culture is set to en-US while the conversion runs and then put back.
		/// </summary>
		public static string GetRtfFromFlowDocument(string flowDocumentXml)
		{
			var oldCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo( "en-US" );
			string rtf = "";
		    // Every match of this pattern is replaced by a single space before the XML is parsed.
		    flowDocumentXml = Regex.Replace(flowDocumentXml, "_x....__x...._", " ");
			using ( var documentXmlStream = new MemoryStream( Encoding.UTF8.GetBytes( flowDocumentXml ) ) )
			{
				FlowDocument document = LoadDocumentContent( documentXmlStream );
				if ( document != null )
				{
					var textRange = new TextRange( document.ContentStart, document.ContentEnd );
					if ( textRange.CanSave( DataFormats.Rtf ) )
					{
						using ( var rtfMemoryStream = new MemoryStream() )
						{
							textRange.Save( rtfMemoryStream, DataFormats.Rtf );
							// Rewinds so the reader starts at the beginning of the RTF just
							// written.
							rtfMemoryStream.Position = 0;
							using ( var sr = new StreamReader( rtfMemoryStream ) )
							{
								rtf = sr.ReadToEnd();
							}
						}
					}
				}
			}
			Thread.CurrentThread.CurrentCulture = oldCulture;
			return rtf;
		}

		/// <summary>
		/// A null stream raises ArgumentException. Every later failure in parsing, XAML loading or
		/// image decoding is caught, and null is returned.
		/// </summary>
		public static FlowDocument LoadDocumentContent( Stream sourceStream )
		{
			if ( sourceStream == null )
			{
				throw new ArgumentException( "sourceStream is null." );
			}
		    try
			{
				var sourceXmlDocument = new XmlDocument();
				sourceXmlDocument.Load( sourceStream );
				var xamlRoot = ExtractStyledFlowDocumentTags( sourceXmlDocument );
				var document = (FlowDocument)XamlReader.Parse( xamlRoot );

				var images = new Dictionary<string, ImageSource>();
				// Each entry carries a Guid and a base64 Data attribute. A Guid that appears twice
				// makes Add throw, and the catch then turns the whole load into a null result.
				var imagesSourceElements = sourceXmlDocument.DocumentElement.SelectNodes( "ImagesReferenced/ImageReferenced" );
				if ( imagesSourceElements != null )
				{
					foreach ( XmlElement imageNode in imagesSourceElements )
					{
						var guid = imageNode.GetAttribute( "Guid" );
						var data = imageNode.GetAttribute( "Data" );
						var pngImageStream = new MemoryStream( Convert.FromBase64String( data ) );

						var pngBitmapLoader = new System.Windows.Media.Imaging.BitmapImage();
						pngBitmapLoader.BeginInit();
						pngBitmapLoader.StreamSource = pngImageStream;
						pngBitmapLoader.EndInit();

						var loadedImage = new Image {Source = pngBitmapLoader};
						images.Add( guid, loadedImage.Source );
					}
				}
				// Images are attached after XAML parsing because the XAML holds only Image
				// controls identified by Uid.
				ReplaceImageDummiesOnBlockCollection( document.Blocks, images );
				return document;
			}
			catch (Exception)
            {
			}
		    return null;

		}

		/// <summary>
		/// The first child of the root element is taken as the XAML. A StyledFlowDocument root is
		/// renamed to FlowDocument, its namespace is swapped for the WPF presentation namespace,
		/// and the null style-sheet attribute is dropped, so XamlReader can parse it with standard
		/// types.
		/// </summary>
		private static string ExtractStyledFlowDocumentTags( XmlDocument document )
		{
			string xamlRoot = document.DocumentElement.FirstChild.OuterXml;
			if ( xamlRoot.StartsWith( "<StyledFlowDocument" ) )
			{
				return xamlRoot.Replace( "StyledFlowDocument", "FlowDocument" )
					.Replace( "xmlns=\"http://schema.ixtevo.de/rtf/document\"", "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"" )
					.Replace( "StyledDocument.StyleSheet=\"{x:Null}\"", "" );
			}
			return xamlRoot;
		}

		private static void ReplaceImageDummiesOnBlockCollection( IEnumerable<Block> collection, Dictionary<string, ImageSource> imageLookUp )
		{
			DoOnBlockCollection( collection, imageLookUp, ApplyImageToUIContainer );
		}

		/// <summary>
		/// Visits blocks depth-first and runs the action on each block before descending into its
		/// children. Those children are paragraph inlines, section blocks, the blocks of every
		/// table cell and the blocks of every list item. Other block kinds get only the action.
		/// </summary>
		private static void DoOnBlockCollection<T>( IEnumerable<Block> collection, T param, Action<TextElement, T> childAction )
		{
			foreach ( var block in collection )
			{
				childAction( block, param );

				if ( block is Paragraph )
				{
					DoOnInlineCollection( (block as Paragraph).Inlines, param, childAction );
				}
				if ( block is Section )
				{
					DoOnBlockCollection( (block as Section).Blocks, param, childAction );
				}
				if ( block is Table )
				{
					foreach ( TableRowGroup rowGroup in (block as Table).RowGroups )
					{
						foreach ( TableRow tableRow in rowGroup.Rows )
						{
							foreach ( TableCell cell in tableRow.Cells )
							{
								DoOnBlockCollection( cell.Blocks, param, childAction );
							}
						}
					}
				}
				if ( block is List )
				{
					foreach ( ListItem item in (block as List).ListItems )
					{
						DoOnBlockCollection( item.Blocks, param, childAction );
					}
				}
			}
		}

		/// <summary>
		/// Recurses into Spans so that nested inlines, for example a Bold inside a Hyperlink, are
		/// also reached.
		/// </summary>
		private static void DoOnInlineCollection<T>( IEnumerable<Inline> inlines, T param, Action<TextElement, T> childAction )
		{
			foreach ( Inline inline in inlines )
			{
				childAction( inline, param );
				if ( inline is Span )
				{
					DoOnInlineCollection( (inline as Span).Inlines, param, childAction );
				}
			}
		}

		/// <summary>
		/// An image is replaced only when its Image child has a non-empty Uid found in the lookup;
		/// otherwise the existing Source stays.
		/// </summary>
		private static void ApplyImageToUIContainer( TextElement element, Dictionary<string, ImageSource> imageLookUp )
		{
			if ( element is BlockUIContainer )
			{
				var blockUiContainer = (BlockUIContainer)element;
				if ( blockUiContainer.Child is Image )
				{
					var image = (Image)blockUiContainer.Child;
					if ( !string.IsNullOrEmpty( image.Uid ) )
					{
						ImageSource foundImageData;
						if ( imageLookUp.TryGetValue( image.Uid, out foundImageData ) )
						{
							((Image)blockUiContainer.Child).Source = foundImageData;
						}
					}
				}
				return;
			}
			if ( element is InlineUIContainer )
			{
				var blockUiContainer = (InlineUIContainer)element;
				if ( blockUiContainer.Child is Image )
				{
					var image = (Image)blockUiContainer.Child;
					if ( !string.IsNullOrEmpty( image.Uid ) )
					{
						ImageSource foundImageData;
						if ( imageLookUp.TryGetValue( image.Uid, out foundImageData ) )
						{
							((Image)blockUiContainer.Child).Source = foundImageData;
						}
					}
				}
				return;
			}
			// A Figure is reached as an inline. Only the blocks directly inside it are checked, so
			// a BlockUIContainer placed straight in the figure gets its image, while content
			// nested deeper is not visited here.
			if ( element is Figure )
			{
				Figure figure = (Figure)element;
				foreach ( Block figureBlock in figure.Blocks )
				{
					ApplyImageToUIContainer( figureBlock, imageLookUp );
				}
			}
		}

		#endregion
	}
}
