/*
 * Defines resource scopes as sequential values: Connected is one, and each later member counts up
 * by one.
 */
using System.Diagnostics.CodeAnalysis;

namespace weldeDor.sccmTeleporter
{
	public enum ResourceScope
	{
		Connected = 1,
		GlobalNetwork,
		Remembered,
		Recent,
		Context
	}
}
