/*
 * Converts each slide of a presentation file into a 1920x1080 PNG by driving PowerPoint through
 * COM interop. Main validates the two arguments, checks that the input exists and creates the
 * output folder, then calls ConvertPptxToImages. That method opens the file, exports slides in
 * order and, in finally, closes and releases the COM objects.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ppt = Microsoft.Office.Interop.PowerPoint;
using office = Microsoft.Office.Core;

class Program
{
    static void Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("Usage: PptxToImageConverter.exe <input_path> <output_folder>");
            return;
        }

        // Forward slashes become backslashes, so "in/deck.pptx" is passed on as "in\deck.pptx".
        string inputPath = args[0].Replace('/', '\\');
        string outputFolder = args[1].Replace('/', '\\');

        Console.WriteLine(inputPath);
        Console.WriteLine(outputFolder);

        if (!File.Exists(inputPath))
        {
            Console.WriteLine("Input file not found: " + inputPath);
            return;
        }

        if (!Directory.Exists(outputFolder))
        {
            Directory.CreateDirectory(outputFolder);
        }

        ConvertPptxToImages(inputPath, outputFolder);
    }

    static void ConvertPptxToImages(string inputPath, string outputFolder)
    {
        ppt.Application powerpointApplication = null;
        ppt.Presentation presentation = null;

        try
        {
            powerpointApplication = new ppt.ApplicationClass();
            // The three msoFalse flags open the file read-write, with its title, and without a
            // window.
            presentation = powerpointApplication.Presentations.Open(inputPath, office.MsoTriState.msoFalse, office.MsoTriState.msoFalse, office.MsoTriState.msoFalse);

            int totalSlides = presentation.Slides.Count;
            Console.WriteLine($"Converting {totalSlides} slides to images...");

            // Slide indexes are 1-based, so i runs from 1 to Count; a deck with no slides exports
            // nothing.
            for (int i = 1; i <= totalSlides; i++)
            {
                string slideImagePath = Path.Combine(outputFolder, $"Slide_{i}.png");
                presentation.Slides[i].Export(slideImagePath, "PNG", 1920, 1080);
                Console.WriteLine($"Converted slide {i}/{totalSlides}");
            }

            Console.WriteLine("Conversion completed successfully.");
        }
        catch (Exception ex)
        {
            // Failures are only printed, and the cleanup in finally still runs.
            Console.WriteLine("An error occurred: " + ex.Message);
        }
        finally
        {
            if (presentation != null)
            {
                // The presentation is closed and released before PowerPoint quits.
                presentation.Close();
                Marshal.ReleaseComObject(presentation);
            }

            if (powerpointApplication != null)
            {
                powerpointApplication.Quit();
                Marshal.ReleaseComObject(powerpointApplication);
            }

            // Collecting and waiting for finalizers releases leftover COM wrappers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
