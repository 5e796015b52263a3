// Stand-in for Parse.ParseFile (Parse SDK): no file is saved here, so a file has no URL.
using System;

namespace Parse
{
	public class ParseFile
	{
		/// <summary>Where the saved file is; null, as none is saved.</summary>
		public Uri Url { get; }
	}
}
