// Stand-in for Unity's DownloadHandlerFile: writes the response body to a file (its folder is
// created on construction, as Unity does); with removeFileOnAbort the file is deleted when the
// request ends without a response.
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        public bool removeFileOnAbort { get; set; }

        internal override string Receive(byte[] body)
        {
            try
            {
                File.WriteAllBytes(path, body);
                return null;
            }
            catch (System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException)
            {
                return "Cannot write to file: " + e.Message;
            }
        }

        internal override void Abort()
        {
            if (removeFileOnAbort && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
