/*
 * Uploads one local file to an FTP server in a single passive, binary transfer. Any failure is
 * logged through the provider's logging object and reported as false instead of being thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace FuncLib
{
    public sealed class FLibFTP
    {
        private readonly FLibProvider m_flibProvider;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibFTP(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UploadFile(string FTPAddress, string FilePath, string UserName = null, string Password = null)
        {
            var mb = MethodInfo.GetCurrentMethod().MethodHandle;
            try
            {
                // The remote name is the local file name appended to FTPAddress after a slash, so
                // an address "X" and a path ending in "a.txt" give "X/a.txt".
                var request = (FtpWebRequest)WebRequest.Create(FTPAddress + "/" + Path.GetFileName(FilePath));
                request.Method = WebRequestMethods.Ftp.UploadFile;

                // Only a null user name switches to anonymous credentials; an empty user name is
                // sent as given, together with Password.
                if (UserName == null)
                {
                    request.Credentials = new NetworkCredential("anonymous", "anonymous@");
                }
                else
                {
                    request.Credentials = new NetworkCredential(UserName, Password);
                }

                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;

                using FileStream stream = File.OpenRead(FilePath);
                // The whole file is held in memory, so its size must fit in one byte array.
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                stream.Close();

                using Stream reqStream = request.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();
                // True means the bytes were written to the request stream; no server response is
                // read here.
                return true;
            }
            catch (Exception ex) { m_flibProvider.Logging.LogEvent(mb, ex.Message, ex.StackTrace, FLibErrorLevels.Error); return false; }
        }
    }
}
