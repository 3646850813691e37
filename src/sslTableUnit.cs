/*
 * Base for one data table. Each virtual does nothing and Load returns false, so subclasses
 * override the ones they use.
 */
using UnityEngine;
using Mosframe;

/// <summary>
/// ssl Table Data 단위
/// </summary>
public class sslTableUnit
{
	protected string _filename;
	/// <summary>
	/// True by default, so sslTableManager.DataReady loads this unit's bundle unless it is cleared.
	/// </summary>
	protected bool _autoLoading = true;

	public bool AutoLoading
	{
		get { return _autoLoading; }
		set { _autoLoading = value; }
	}
	public string Filename
	{
		get { return _filename; }
		set { _filename = value; }
	}

	#region Funcs
	public virtual bool Load(string filename)
	{
		return false;
	}
	public virtual void LoadBundle()
	{
	}
	public virtual void Build(TextAsset asset)
	{
	}
	public virtual void Build(xUnityTable mosTable)
	{
	}
	public virtual void Clear()
	{
	}
	#endregion
}
