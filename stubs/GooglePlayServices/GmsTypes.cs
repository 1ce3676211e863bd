// Stand-in for the Google Play services types that the game's GmsInterfaces.cs names
// (Com.Google.Android.Gms.Common.Api.GoogleApiClient, PendingResult<R>, Status); nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }

    public class Status
    {
    }
}
