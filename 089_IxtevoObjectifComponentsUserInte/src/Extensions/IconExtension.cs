/*
 * Markup extension that turns a resource path into a pack URI inside the entry assembly. It
 * returns the bitmap frame whose width equals Size, or otherwise the narrowest frame.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public class IconExtension : MarkupExtension
    {
        private string _source;

        public IconExtension()
        {
            
        }

        public IconExtension(string source, int size)
        {
            Source = source;
            Size = size;
        }

        public string Source
        {
            get { return _source; }
            set
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                _source = string.Format("pack://application:,,,/{0};Component/{1}",entryAssembly.GetName().Name,value);
            }
        }
        public int Size { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var decoder = BitmapDecoder.Create(new Uri(Source, UriKind.Absolute),
                                               BitmapCreateOptions.DelayCreation,
                                               BitmapCacheOption.Default);

            // Frame Width is in device-independent units, so an exact match with Size requires the
            // frame's width in those units to equal Size.
            BitmapFrame frame = decoder.Frames.FirstOrDefault(f=>f.Width==Size);

            if(frame==null)
            {
                // If no frame with the desired size available - get the smallest frame...
                frame = decoder.Frames.OrderBy(f=>f.Width).First();
            }

            return frame;
        }
    }
}
