// Stand-in for plug-in namespaces the scripts import but take nothing from (SA.iOS.Core, SA.Android.GA,
// SimpleJSON), plus SA.Common.Models' result base. A namespace needs a type to be seen from another assembly.
namespace SA.iOS.Core { public static class NamespaceMarker { } }
namespace SA.Android.GA { public static class NamespaceMarker { } }
namespace SimpleJSON { public static class NamespaceMarker { } }

namespace SA.Common.Models
{
	/// <summary>Outcome of a plug-in request.</summary>
	public class Result
	{
		public bool IsSucceeded { get; private set; }

		public Result(bool succeeded)
		{
			IsSucceeded = succeeded;
		}
	}
}
