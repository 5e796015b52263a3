using System.Collections;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A file to fetch from a web address into a local path. This build has no network access, so
    /// a download stops at once with LastError set and Progress at 0.
    /// </summary>
    public class RemoteFile
    {
        private string _url;
        private string _localPath;

        public RemoteFile(string url, string localPath)
        {
            _url = url;
            _localPath = localPath;
        }

        /// <summary>
        /// From 0 to 1; 1 once the whole file is written.
        /// </summary>
        public float Progress { get; private set; }

        public string LastError { get; private set; }

        public long RemoteFileSize { get; private set; }

        public IEnumerator Download()
        {
            LastError = "No network connection: " + _url + " was not downloaded to " + _localPath;
            yield break;
        }
    }
}
