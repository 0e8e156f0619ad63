/*
 * Declares two memberless marker attributes, each allowed once per class and inherited by
 * subclasses.
 */
using System;

namespace ProGrids
{
	[AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ProGridsNoSnapAttribute : System.Attribute
	{
	}

	[AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ProGridsConditionalSnapAttribute : System.Attribute
	{
	}
}
