namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Given info and a bool, sets that info to that bool in the view.
    /// </summary>
    public delegate void SetBooleanInView(string info, bool boolean);
}
