// Stand-in for UnityScript's runtime library: the one builtin the scripts call.
namespace UnityScript.Lang {
	public static class UnityBuiltins {
		public static int parseInt (string value) { return int.Parse(value); }
	}
}
