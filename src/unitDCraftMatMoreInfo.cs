/*
 * Dialog that shows one material's name, description, acquisition text and image, with the back
 * button wired to close it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDCraftMatMoreInfo : sslDialogUnit 
{
	#region Variables

	[SerializeField]
	private UILabel lbl_name;

	[SerializeField]
	private UILabel lbl_desc;

	[SerializeField]
	private UILabel lbl_acPlace;

	[SerializeField]
	private UITexture tex_item;

	#endregion

	#region Method

	public override void GotoTop() 
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		AndroidManager.I.SetBackButtonAction(MsgClick_Close);
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// craftindex keys the craft table row whose Description fills the acquisition label. Labels
	/// are set before the bundle load, and the texture changes only when the material asset is
	/// found.
	/// </summary>
	public IEnumerator SetMatMoreInfo(CT_ItemInfos.Row data, int craftindex)
	{
		lbl_name.text = data.Name;
		lbl_desc.text = data.Description;

		var craftData = CT_CraftInfos.I[craftindex];
		lbl_acPlace.text = craftData.Description;

		yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, data.Normal, true));
		Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, data.Normal, true);
		if (mat != null)
		{
			tex_item.material = mat;
			tex_item.mainTexture = mat.mainTexture;
		}
	}

	/// <summary>
	/// Closing also allows clicks on all input again.
	/// </summary>
	public void MsgClick_Close()
	{
		Hide();

		sslProcess.I.GetInput.SetClickAllowAll();
	}
	#endregion
}
