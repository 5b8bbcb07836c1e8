using Google.IJavaObjectExtension;

/// <summary>
/// Auto-generated from java interface com.google.android.gms.common.api.ResultCallback
/// </summary>
namespace Com.Google.Android.Gms.Common.Api
{        
    /// <summary>
    /// Receives a result when its pending call completes; R must be a Result.
    /// </summary>
    public interface ResultCallback<R>  where R : Com.Google.Android.Gms.Common.Api.Result 
    {
        void onResult(R arg_Result_1);    
    }  
}
