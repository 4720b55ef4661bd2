/*
 * Forwards each executed NetworkDataEvent to every subscriber of Handler. With no subscribers,
 * Execute does nothing.
 */
namespace RaltaRa
{
	public class NetworkEventCommandHandler
	{
		public delegate void HandlerDelegate(NetworkDataEvent networkEvent);
		public event HandlerDelegate Handler;
		
		public NetworkEventCommandHandler()
		{
		}
	
		public void Execute(NetworkDataEvent networkEvent)
		{
			if (Handler != null)
			{
				Handler(networkEvent);
			}
		}
	}
}
