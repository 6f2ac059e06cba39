using System;

namespace PlayfabTelvano
{
    /// <summary>
    /// Base of the models kept in the cloud. Result is the backend's answer code when the model is read back
    /// (PlayfabManagerBase.RESPONSE_NO_DATA when the player has no saved model yet).
    /// </summary>
    [Serializable]
    public class PlayfabModel
    {
        public int Result;
    }
}
