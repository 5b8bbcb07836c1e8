using Google.IJavaObjectExtension;

/// <summary>
/// Auto-generated from java interface com.google.android.gms.common.api.Result
/// </summary>
namespace Com.Google.Android.Gms.Common.Api
{        
    /// <summary>
    /// Play Services call result that carries a Status.
    /// </summary>
    public interface Result 
    {
        Status getStatus();    
    }  
}
