/*
 * Runs HTML through a TidyNet Tidy instance passed in by the caller, using in-memory streams for
 * input and output and UTF-8 on both sides. The short ParseHtml overload discards the error and
 * warning counts of the full one.
 */
#region using directives

using System.Text;
using System.IO;
using TidyNet;
using System.Runtime.CompilerServices;

#endregion

namespace FuncLib
{
    public sealed class FLibTidyHtml : TidyNet.Tidy 
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ParseHtml(Tidy tidy, string html)
        {
            return ParseHtml(tidy, html, out int Errors, out int Warnings);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ParseHtml(Tidy tidy, string html, out int Errors, out int Warnings)
        {
            var messages = new TidyMessageCollection();

            var inStream = new MemoryStream();
            var outStream = new MemoryStream();

            var inBytes = Encoding.UTF8.GetBytes(html);

            // write buffer to inStream
            inStream.Write(inBytes, 0, inBytes.Length);
            // Rewinds after writing, because otherwise the parser would start reading at the end
            // of the stream and see no input.
            inStream.Position = 0;

            // clean
            tidy.Parse(inStream, outStream, messages);

            // convert outstream to array
            string tidiedHtml = Encoding.UTF8.GetString(outStream.ToArray());

            Errors = messages.Errors;
            Warnings = messages.Warnings;

            // any errors return the original 
            if (Errors != 0)
            {
                tidiedHtml = html;
            }
            return tidiedHtml;
        }
    }
}
