/*
 * Reads and writes the system clipboard through the static systemCopyBuffer property of
 * GUIUtility, reached by reflection. Both accessors share one cached PropertyInfo, which is looked
 * up on first use.
 */
using System.Reflection;
using UnityEngine;

public class ClipboardHelper
{
	private static PropertyInfo m_systemCopyBufferProperty = null;
	
	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			System.Type t = typeof(GUIUtility);
			m_systemCopyBufferProperty = t.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			// On failure the field stays null, so each later call retries the lookup and throws
			// again.
			if (m_systemCopyBufferProperty == null)
				throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}
			
		return m_systemCopyBufferProperty;
	}
	
	public static string clipBoard
	{
		get {	
			PropertyInfo P = GetSystemCopyBufferProperty();
			return (string)P.GetValue(null, null);
		}
		set {
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null, value, null);
		}
	}
}
