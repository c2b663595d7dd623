/*
 * Class-only attribute that stores one string, set at construction and read-only afterward.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class)]
public class BundleRootPathAttribute : Attribute
{
	public readonly string pathName;

	public BundleRootPathAttribute(string pathName)
	{
		this.pathName = pathName;
	}
}
