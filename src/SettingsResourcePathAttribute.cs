/*
 * Attribute that stores a settings resource path, given once through its constructor.
 */
using System;

public class SettingsResourcePathAttribute : Attribute
{
	#region Properties

	public readonly string resourcePath;

	#endregion

	#region Methods

	public SettingsResourcePathAttribute(string resourcePath)
	{
		this.resourcePath = resourcePath;
	}

	#endregion
}
