namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Interface for an object which is called when events occur in the discovery process.
    /// </summary>
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Found delivers full endpoint details, but Lost gives only the endpoint id.
        /// </summary>
        void OnEndpointLost(string lostEndpointId);
    }
}
