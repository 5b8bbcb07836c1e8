/*
 * Picks the Play Games client: a DummyClient inside the Unity editor, and otherwise a NativeClient
 * built on an AndroidClient with the given configuration.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native;
using GooglePlayGames.Android;

namespace GooglePlayGames {
    class PlayGamesClientFactory {
        internal static IPlayGamesClient GetPlatformPlayGamesClient (
            PlayGamesClientConfiguration config) {
            // There is no other platform test, so every non-editor build gets the Android client.
            if (UnityEngine.Application.isEditor) {
                Logger.d ("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient ();
            }

                Logger.d ("Creating Android IPlayGamesClient Client");
                return new NativeClient (config, new AndroidClient ());

        }
    }
}
