/*
 * Declares the statistics that Stats_LoadPlayerStatsResult.getPlayerStats hands back: session
 * counts and lengths, days since last play, purchases, and spend and churn figures, as float or
 * int values.
 */
using Google.IJavaObjectExtension;

/// <summary>
/// Auto-generated from java interface com.google.android.gms.games.stats.PlayerStats
/// </summary>
namespace Com.Google.Android.Gms.Games.Stats
{        
    public interface PlayerStats 
    {
        float getAverageSessionLength();    
    
        float getChurnProbability();    
    
        int getDaysSinceLastPlayed();    
    
        int getNumberOfPurchases();    
    
        int getNumberOfSessions();    
    
        float getSessionPercentile();    
    
        float getSpendPercentile();    
    
        float getSpendProbability();    
    
        float getHighSpenderProbability();    
    
        float getTotalSpendNext28Days();    
    }  
}
