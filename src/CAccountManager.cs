using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the user may do, from the permissions in the app's settings data (CSettings).
/// </summary>
public static class CAccountManager
{
	public enum EnumPermissions
	{
		SBS
	}

	private static readonly HashSet<EnumPermissions> permissions = new HashSet<EnumPermissions>();

	public static void Init()
	{
		permissions.Clear();
		foreach (string name in CSettings.Data.permissions)
		{
			EnumPermissions p;
			if (Enum.TryParse(name, out p)) permissions.Add(p);
			else Debug.LogWarning("Unknown permission: " + name);
		}
	}

	public static bool HasPermission(EnumPermissions permission)
	{
		return permissions.Contains(permission);
	}
}
