/*
 * Declares an initialization hook whose static method and constructor have empty bodies and are
 * marked NoInlining.
 */
using System.Runtime.CompilerServices;

namespace PelbeNex.Runtime
{
	 class RuntimeInitializer
	 {
		  static bool initialized;

		  [MethodImpl(MethodImplOptions.NoInlining)]
		  internal static void Initialize() {}

		  [MethodImpl(MethodImplOptions.NoInlining)]
		  public RuntimeInitializer() {}
	 }
}
