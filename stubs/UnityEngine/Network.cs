// Stand-in for the Unity engine's UnityEngine.Network (legacy networking; the engine can't be had here; see README): this player's own address, the loopback one.
namespace UnityEngine
{
	public class Network
	{
		/// <summary>
		/// Always the loopback address, unlike Unity, which gives this machine's own address.
		/// </summary>
		public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1"); } }
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get; }

		public NetworkPlayer(string ipAddress)
		{
			this.ipAddress = ipAddress;
		}
	}
}
