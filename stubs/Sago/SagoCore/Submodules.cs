// Stand-in for SagoCore.Submodules: every type lives in the one submodule whose root folder is "JaltaRen".
namespace SagoCore.Submodules {
	public static class SubmoduleMap {
		public static string GetSubmodulePath<T>() {
			return "JaltaRen";
		}
	}
}
