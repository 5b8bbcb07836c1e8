using UnityEngine;

namespace GooglePlayGames {
    /// <summary>
    /// Version identifiers. If you have a question about the Play Games
    /// Plugin for Unity you will be asked for these version
    /// keys. <see cref="VersionKey"/> should be used most often
    /// to identify your unique configuration.
    ///
    /// If you make any changes to the plugin please update these values
    /// to keep them in sync with what is sent to the game services.
    ///
    /// </summary>
    public class PluginVersion {

        // C++ lib / cs interop changed
        public const string VersionKeyCPP = "00911";

        // Unity5 required
        public const string VersionKeyU5 = "00915";

        // 27 compatibility
        public const string VersionKey27Patch = "00927a";

        // AndroidResolver
        public const string VersionKeyJarResolver = "00928";

        // Native client rewrite
        public const string VersionKeyNativeCRM = "00930";

        // More instrumentation for JAR client
        public const string VersionKeyJNIStats = "00934";

        // Share dll with resolver
        public const string VersionKeyJarResolverDLL = "00935";

        /// <summary>
        /// Not derived from the string keys; update it by hand alongside them.
        /// </summary>
        public const int VersionInt = 2358;

        // Semantic versioning value, used for display purposes, bump the
        // release version before release.
        public const string VersionString = "0.9.36";

        /// <summary>
        /// Update it together with VersionString: 0.9.36 maps to 00936.
        /// </summary>
        public const string VersionKey = "00936";

        // Minimum GmsCore version required for this plugin to work
        public const int MinGmsCoreVersionCode = 8487000;

        // The play services version constraint property
        public const string PlayServicesVersionConstraint = "9+";
    }
}
