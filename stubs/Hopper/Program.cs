// Stand-in for the viewer (a host program) that test mode starts: fetches the -vrml URL, prints the
// status and the body it got, then stays running until it is ended.
using System;
using System.Net.Http;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "-vrml");
        if (at < 0 || at + 1 >= args.Length)
        {
            Console.WriteLine("Hopper: usage: Hopper.exe -vrml <url>");
            return 1;
        }
        // The builder leaves the URL's opening quote unclosed; the argument parser drops it, but a
        // quote that reaches us another way is not part of the URL.
        var url = args[at + 1].Trim('"');

        Console.WriteLine("Hopper: GET " + url);
        // The server is started just before the viewer, so a refused connection is tried again for
        // a few seconds while the server comes up.
        using var client = new HttpClient();
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                using var response = client.GetAsync(url).GetAwaiter().GetResult();
                Console.WriteLine($"Hopper: {(int)response.StatusCode} {response.ReasonPhrase}");
                Console.WriteLine(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                break;
            }
            catch (HttpRequestException) when (attempt < 50)
            {
                Thread.Sleep(200);
            }
            catch (Exception e) when (e is HttpRequestException || e is UriFormatException || e is InvalidOperationException)
            {
                Console.WriteLine("Hopper: " + e.Message);
                break;
            }
        }

        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
