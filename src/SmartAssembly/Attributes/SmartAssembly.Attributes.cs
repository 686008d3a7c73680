/*
 * Declares two marker attributes with no members: the first is sealed and may mark only methods,
 * while the second may mark classes, structs, constructors and methods.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ReportExceptionAttribute : Attribute
	{
		public ReportExceptionAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	public class ObfuscateControlFlowAttribute : Attribute
	{
		public ObfuscateControlFlowAttribute()
		{
		}
	}
}
