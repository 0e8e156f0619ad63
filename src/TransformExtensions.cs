/*
 * Builds a slash-separated path from the hierarchy root by recursing through parents, for example
 * /Root/Child/Leaf.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static string GetPath(this Transform t)
	{
		if (null == t.parent)
		{
			return '/' + t.name;
		}
		
		return t.parent.GetPath() + '/' + t.name;
	}
}
