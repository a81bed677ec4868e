/*
 * Builds a minimal presentation template on disk, exports one work stream through
 * SlidesService.ExportWorkstreams and reopens the target to check it. The result must be a
 * presentation, not a template. In SlideIdList order its slides must be the title slide and then
 * one slide per work stream. The description must be split into paragraphs at its line break, and
 * the icon bytes must become an image part of the work stream slide. Both temporary files are
 * deleted whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

public class SlidesServiceTests
{
    [Fact]
    public void EachWorkStreamGetsASlideAfterTheTitleSlide()
    {
        // GetTempFileName creates both files empty. Create overwrites the template, and the target
        // is handed to the export as an existing file.
        string template = Path.GetTempFileName(), target = Path.GetTempFileName();
        try
        {
            using (PresentationDocument document = PresentationDocument.Create(template, DocumentFormat.OpenXml.PresentationDocumentType.Template))
            {
                PresentationPart presentation = document.AddPresentationPart();
                SlideMasterPart master = presentation.AddNewPart<SlideMasterPart>();
                SlideLayoutPart layout = master.AddNewPart<SlideLayoutPart>();
                // This is the template's only layout, and it is typed as Object.
                layout.SlideLayout = new P.SlideLayout(new P.CommonSlideData(new P.ShapeTree())) { Type = P.SlideLayoutValues.Object };
                master.SlideMaster = new P.SlideMaster(new P.CommonSlideData(new P.ShapeTree()));
                // The master is listed through a relationship id, as Open XML requires, so that a
                // reader of the package can reach the master and its layout.
                presentation.Presentation = new P.Presentation(new P.SlideMasterIdList(new P.SlideMasterId { Id = 2147483648U, RelationshipId = presentation.GetIdOfPart(master) }));
            }

            SlidesService.ExportWorkstreams(template, target, "Plan", new List<WorkStreamInfo> { new WorkStreamInfo { Name = "WS1", Description = "one\r\ntwo", CurrentStateIcon = new byte[] { 137, 80 } } });

            using (PresentationDocument result = PresentationDocument.Open(target, false))
            {
                Assert.Equal(DocumentFormat.OpenXml.PresentationDocumentType.Presentation, result.DocumentType);
                PresentationPart part = result.PresentationPart;
                // Each SlideId is resolved to its SlidePart in presentation order, so slides[0] is
                // the first slide shown.
                var slides = part.Presentation.SlideIdList.Elements<P.SlideId>().Select(id => (SlidePart)part.GetPartById(id.RelationshipId)).ToList();
                // The first shape of each slide is taken as its title: "Plan" on the title slide
                // and the work stream name on the next.
                Assert.Equal(new[] { "Plan", "WS1" }, slides.Select(s => s.Slide.Descendants<P.Shape>().First().InnerText));
                // The last shape holds the description, and "one\r\ntwo" must come out as two
                // paragraphs with no line-break characters left in them.
                Assert.Equal(new[] { "one", "two" }, slides[1].Slide.Descendants<P.Shape>().Last().Descendants<A.Paragraph>().Select(p => p.InnerText));
                Assert.Single(slides[1].ImageParts);
            }
        }
        finally
        {
            File.Delete(template);
            File.Delete(target);
        }
    }
}
