// Stand-in for Parse.ParseInitializeBehaviour (Parse SDK's Unity component). The store is in the process,
// so the keys are only kept.
namespace Parse
{
	public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;
	}
}
