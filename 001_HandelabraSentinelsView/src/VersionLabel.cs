/*
 * Writes VersionString into the required UILabel on Start. The string joins CurrentBundleVersion's
 * version, the word "build", its version code and the fixed tag "prod".
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    [RequireComponent( typeof( UILabel ) )]
    public class VersionLabel : MonoBehaviour
    {
        private void Start()
        {
            var label = GetComponent<UILabel>();
            label.text = VersionString;
        }

        public static string VersionString
        {
            get
            {
                var version = "prod";
                return CurrentBundleVersion.version + " build " + CurrentBundleVersion.versionCode + " " + version;
            }
        }
    }
}
