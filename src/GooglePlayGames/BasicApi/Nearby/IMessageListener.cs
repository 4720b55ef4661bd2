namespace GooglePlayGames.BasicApi.Nearby
{
#pragma warning disable 1591

    /// <summary>
    /// Interface to be implemented by a client in order to handle the
    /// Nearby message callbacks.
    /// All functions are called from the main thread.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// The payload arrives as raw bytes. isReliableMessage tells which send mode carried it.
        /// </summary>
        void OnMessageReceived(string remoteEndpointId, byte[] data,
                               bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
