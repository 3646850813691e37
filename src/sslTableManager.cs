using System;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Table;

/// <summary>
/// ssl Table Manager입니다.
/// </summary>
public class sslTableManager : sslManager
{
	private bool IsLoaded;
	public CardDurationInfos_Dictionary dicCardDurationInfos;

	/// <summary>
	/// ssl Table List입니다.
	/// </summary>
	public Dictionary<eTableKey, sslTableUnit> TableList = new Dictionary<eTableKey, sslTableUnit>();

	/// <summary>
	/// BundleStack을 이용하여 사용한 Table stack리스트입니다.
	/// </summary>
	private Stack<sslResourceManager.BundleStack> useTableStack = new Stack<sslResourceManager.BundleStack>();

	/// <summary>
	/// ssl Table Manager 생성자.
	/// </summary>
	public sslTableManager()
	{
	}

	/// <summary>
	/// 테이블이 로드 되었는지를 리턴합니다.
	/// </summary>
	/// <returns><c>true</c>, 테이블 로드되었으면, <c>false</c> 테이블로드 되지 않았으면. </returns>
	public bool IsLoadTable()
	{
		return IsLoaded;
	}

	#region ManagerInit
	public override void Init()
	{
		managerName = "Table";
	}
	#endregion

	#region ManagerShutdown
	public override void Shutdown()
	{
		InstanceTableClear();
	}
	#endregion

	/// <summary>
	/// BundleStack을 이용한 모든 stack리스트를 제거합니다.
	/// </summary>
	public void InstanceTableClear()
	{
		if (0 < useTableStack.Count)
		{
			sslProcess.I.Resources.DropStack(useTableStack);
			useTableStack.Clear();
		}
	}

	/// <summary>
	/// Table Data를 로드합니다.
	/// </summary>
	/// <returns>The ready.</returns>
	public override IEnumerator DataReady()
	{
		// Loading runs once; later calls only yield, even if some tables failed to load.
		if (!IsLoaded)
		{
			foreach (var table in TableList)
			{
				sslTableUnit tabledata = table.Value;
				// Tables with AutoLoading off are skipped and keep whatever Filename they had.
				if (tabledata.AutoLoading)
				{
					// The enum key's name is the bundle name, so renaming an eTableKey member
					// changes which bundle loads.
					tabledata.Filename = table.Key.ToString();
					// Each table's LoadBundle runs as the callback after its bundle loads; tables
					// load one after another in dictionary order.
					yield return StartCoroutine(sslProcess.I.Resources.ILoadBundle(SSL.ePathT.Table, tabledata.Filename, useTableStack, tabledata.LoadBundle, true));
				}
			}
			IsLoaded = true;
			// Bundles are dropped once every table is built, so tables must copy their data during
			// LoadBundle.
			InstanceTableClear();
		}
		yield return null;
	}
	/// <summary>
	/// DataDrop되었을때, 호출됩니다.
	/// </summary>
	public override void DataDrop()
	{
		InstanceTableClear();
	}
}
