// Stands in for the PlayFab SDK's PlayFabError and PlayFabErrorCode (the codes the stand-in server answers with).
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Success,
        ServiceUnavailable,
        InvalidParams,
        AccountNotFound,
        AccountBanned,
        NotAuthenticated,
        NameNotAvailable,
        InvalidDisplayName,
        CloudScriptNotFound
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return Error + ": " + ErrorMessage;
        }
    }
}
