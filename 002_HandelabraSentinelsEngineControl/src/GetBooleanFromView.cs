namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Given a piece of info that is needed, returns whether or not view has that piece.
    /// </summary>
    public delegate bool GetBooleanFromView(string infoNeeded);
}
