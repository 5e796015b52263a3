/*
 * Carries a player ID for a request sent over Photon, converting it to and from an ExitGames
 * Hashtable where it is stored under a one-letter key.
 */
namespace Handelabra.Sentinels.View
{
    public class BaseRemoteRequest
    {
        /// <summary>
        /// Shared by the constructor and ToHashtable, so both sides of the exchange read and write
        /// the same entry.
        /// </summary>
        private const string PlayerIDKey = "p";

        public BaseRemoteRequest(int playerID)
        {
            PlayerID = playerID;
        }

        public BaseRemoteRequest(ExitGames.Client.Photon.Hashtable hash)
        {
            // The stored value must be a boxed int, or the cast throws.
            PlayerID = (int)hash[PlayerIDKey];
        }
        
        public int PlayerID { get; private set; }

        /// <summary>
        /// Virtual so that derived requests can add their own entries to the returned table.
        /// </summary>
        public virtual ExitGames.Client.Photon.Hashtable ToHashtable()
        {
            var table = new ExitGames.Client.Photon.Hashtable();
            table[PlayerIDKey] = PlayerID;
            return table;
        }
    }
}
