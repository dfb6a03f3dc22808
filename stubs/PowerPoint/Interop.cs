// Stand-in for PowerPoint's interop: only the members 006_part/src/Program.cs calls.
// Open reads the .pptx (a zip) to count its slides; Export writes a blank white PNG of the asked size.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Quit and Close do nothing here, where PowerPoint ends the application and closes the
    /// presentation; Open also ignores its ReadOnly, Untitled and WithWindow flags.
    /// </summary>
    public enum MsoTriState { msoFalse = 0 }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application
    {
        Presentations Presentations { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        public Presentations Presentations { get; } = new Presentations();
        public void Quit() { }
    }

    public class Presentations
    {
        public Presentation Open(string FileName, Core.MsoTriState ReadOnly, Core.MsoTriState Untitled, Core.MsoTriState WithWindow)
        {
            try
            {
                using (var zip = new ZipArchive(File.OpenRead(FileName), ZipArchiveMode.Read))
                {
                    if (zip.GetEntry("ppt/presentation.xml") == null) throw new InvalidDataException();
                    int count = zip.Entries.Count(e => Regex.IsMatch(e.FullName, @"^ppt/slides/slide\d+\.xml$"));
                    return new Presentation(count);
                }
            }
            catch (InvalidDataException)
            {
                throw new COMException("Presentations.Open : the file is not a presentation: " + FileName);
            }
        }
    }

    public class Presentation
    {
        internal Presentation(int count) { Slides = new Slides(count); }
        public Slides Slides { get; }
        public void Close() { }
    }

    public class Slides
    {
        internal Slides(int count) { Count = count; }
        public int Count { get; }
        public Slide this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > Count) throw new COMException("Slides.Item : index out of range: " + i);
                return new Slide();
            }
        }
    }

    public class Slide
    {
        /// <summary>
        /// FilterName is ignored here, unlike PowerPoint, where it picks the image format.
        /// </summary>
        public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
        {
            using (var file = File.Create(FileName)) Png.WriteWhite(file, ScaleWidth, ScaleHeight);
        }
    }
}
