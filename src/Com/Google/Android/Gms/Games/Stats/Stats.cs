using Google.IJavaObjectExtension;
using Com.Google.Android.Gms.Common.Api;

/// <summary>
/// Auto-generated from java interface com.google.android.gms.games.stats.Stats
/// </summary>
namespace Com.Google.Android.Gms.Games.Stats
{        
    /// <summary>
    /// Mirrors the Java Stats interface. Loading player stats returns a PendingResult whose result
    /// arrives later.
    /// </summary>
    public interface Stats 
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1
            , bool arg_bool_2);    
    }  

    /// <summary>
    /// Auto-generated from java interface com.google.android.gms.games.stats.Stats.LoadPlayerStatsResult
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {
        /// <summary>
        /// Statistics carried by a player-stats load result.
        /// </summary>
        PlayerStats getPlayerStats();    
    }  
}
