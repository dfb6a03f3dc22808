/*
 * Builds small .pptx packages with a chosen number of empty slides, runs the net48 converter under
 * Mono on them, and checks both its console lines and the PNG files it writes. Run passes the tool
 * path, the input file and the output folder as arguments, requires exit code 0, and returns the
 * non-empty output lines. Successful conversion is judged by each PNG's header size. A missing
 * input is judged by the last output line and by the output folder never being created.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

// Runs the net48 slide-to-PNG tool (006_part) under Mono against the stand-in for PowerPoint's interop.
public class PptxToImageConverterTests
{
    static string[] Run(string input, string output)
    {
        var start = new ProcessStartInfo("mono");
        foreach (var arg in new[] { RepoPaths.Built("006_part", "net48", "PptxToImageConverter.exe"), input, output }) start.ArgumentList.Add(arg);
        start.Environment["MONO_IOMAP"] = "all"; // maps the backslash paths the tool makes
        var (exitCode, stdout) = RepoPaths.Run(start);
        Assert.Equal(0, exitCode);
        // Trimming a trailing \r after splitting on \n handles both line-ending styles, and
        // dropping empty lines makes indexes count only lines with text.
        return stdout.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();
    }

    static void WritePresentation(string path, int slides)
    {
        const string p = "http://schemas.openxmlformats.org/presentationml/2006/main";
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        // The package holds only a content-types part, a presentation part and one part per slide,
        // numbered from 1 like slide1.xml, each written as UTF-8.
        void Add(string name, string xml)
        {
            using var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.UTF8);
            writer.Write(xml);
        }
        Add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"/>");
        Add("ppt/presentation.xml", $"<p:presentation xmlns:p=\"{p}\"/>");
        for (int i = 1; i <= slides; i++) Add($"ppt/slides/slide{i}.xml", $"<p:sld xmlns:p=\"{p}\"/>");
    }

    [Fact]
    public void ConvertsEachSlideToA1920x1080Png()
    {
        string dir = RepoPaths.NewTempFolder(), input = Path.Combine(dir, "deck.pptx"), output = Path.Combine(dir, "images");
        WritePresentation(input, 3);

        string[] lines = Run(input, output);

        // The first two output lines are not checked; the rest must match exactly, with one
        // "Converted slide" line per slide.
        Assert.Equal(new[] { "Converting 3 slides to images...", "Converted slide 1/3", "Converted slide 2/3",
            "Converted slide 3/3", "Conversion completed successfully." }, lines.Skip(2));
        Assert.Equal(new[] { "Slide_1.png", "Slide_2.png", "Slide_3.png" },
            Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
        foreach (string png in Directory.GetFiles(output))
        {
            byte[] b = File.ReadAllBytes(png);
            Assert.Equal("IHDR", Encoding.ASCII.GetString(b, 12, 4));
            // PNG stores the width big-endian at bytes 16–19 and the height at 20–23, after the
            // 8-byte signature and the IHDR length and type; 1920 is 0x780, so b[18] is 7 and
            // b[19] is 0x80.
            Assert.Equal(1920, b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]);
            Assert.Equal(1080, b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void MissingInputFileIsReported()
    {
        string dir = RepoPaths.NewTempFolder(), input = Path.Combine(dir, "missing.pptx");

        string[] lines = Run(input, Path.Combine(dir, "images"));

        // The tool reports the path with backslashes, so the expected text swaps each / in the
        // Unix path for a backslash.
        Assert.Equal("Input file not found: " + input.Replace('/', '\\'), lines.Last());
        Assert.False(Directory.Exists(Path.Combine(dir, "images")));
        Directory.Delete(dir, true);
    }
}
