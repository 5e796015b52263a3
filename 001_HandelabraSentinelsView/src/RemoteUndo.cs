/*
 * Carries an undo request over the network, adding the undo file key to the base request and
 * round-tripping it through a Photon hashtable under the key "u".
 */
namespace Handelabra.Sentinels.View
{
    public class RemoteUndo : BaseRemoteRequest
    {
        private const string UndoFileKey = "u";

        public RemoteUndo(string key, int playerID) : base(playerID)
        { UndoFile = key; }

        public RemoteUndo(ExitGames.Client.Photon.Hashtable hash) : base(hash)
        { 
            // The as cast yields null if the entry is missing or is not a string.
            UndoFile = hash[UndoFileKey] as string;
        }



        public string UndoFile
        {
            get;
            private set;
        }

        public override ExitGames.Client.Photon.Hashtable ToHashtable()
        {
            var hash = base.ToHashtable();
            hash[UndoFileKey] = UndoFile;
            return hash;
        }
    }
}
