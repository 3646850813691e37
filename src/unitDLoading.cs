/*
 * Shows a loading dialog in one of four modes chosen by SSL.eLoadingVis. Loading shows the Data,
 * Network and DataWait modes at once through LoadingVisible. For the Battle mode it first runs
 * LoadingBattle, which picks a random background image, effect and description, then calls
 * LoadingVisible. Effects created for battle loading are tracked in InstBattleList and destroyed
 * by ClearBattle, which runs before each battle load and at Shutdown. While the dialog is enabled,
 * the Android back button is disabled.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using Mosframe;
using System;
using System.Collections.Generic;

public class unitDLoading : sslDialogUnit
{
    /// <summary>
    /// Both arrays are indexed by the integer value of SSL.eLoadingVis, so each needs an entry for
    /// the Data, Network, Battle and DataWait values.
    /// </summary>
    public GameObject[] layoutRoot;
    public objectRotation[] icon_Loading;

    public GameObject battleEffectRoot;
    public UILabel battleDesc;
    public UITexture battleImage;

    /// <summary>
    /// Effect instances created by LoadingBattle; ClearBattle destroys them.
    /// </summary>
    List<GameObject> InstBattleList = new List<GameObject>();

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        ClearBattle();
        yield return StartCoroutine(base.Shutdown());
    }

    public override void DialogEnable()
    {
        // The back button is blocked while loading is shown; DialogDisable allows it again.
        AndroidManager.I.IsBackClickAllow = false;
        base.DialogEnable();
    }

    public override void DialogDisable()
    {
        // Any xTextureLoader component on this object is removed when the dialog is disabled.
        Mosframe.xTextureLoader UITexLoader = GetComponent<Mosframe.xTextureLoader>();
        if (UITexLoader != null)
        {
            Destroy(UITexLoader);
        }
        AndroidManager.I.IsBackClickAllow = true;
        base.DialogDisable();
    }

    public void ClearBattle()
    {
        for (int i = 0; i < InstBattleList.Count; ++i)
        {
            Destroy(InstBattleList[i]);
        }
        // Besides destroying the effects, drops this dialog's frameStack from the resource
        // manager.
        sslProcess.I.Resources.DropStack(frameStack);
    }

    IEnumerator LoadingBattle(SSL.eLoadingVis loadingType, Action<SSL.eLoadingVis> NextFunc = null)
    {
        if (loadingType == SSL.eLoadingVis.Battle)
        {
            ClearBattle();

			// Type is in 0 to 99, so values up to 50 (51 of 100) try a season image first. The
			// test flag forces that path.
			int Type = UnityEngine.Random.Range(0, 100);
			if( ProjectManager.I.Test_SeasonLoading == true )
			{
				Type = 0;
			}
            // Any failure on the season image path sets Type to 100, so the table path below runs
            // instead.
            if( Type <= 50 )
            {
				// Loading Image

				if(DB_SeasonImage.O != null && DB_SeasonImage.O.Attribute.Loading.Count > 0)
				{
					// The Loading list is not empty here, so the random index always names an entry.
					int Index = UnityEngine.Random.Range(0, DB_SeasonImage.O.Attribute.Loading.Count);

					var Loading = DB_SeasonImage.O.Attribute.Loading[ Index ];

					if( String.IsNullOrEmpty( Loading.Image ) == false )
					{
						// A new material is created and the season image is loaded into it; a null
						// mainTexture afterwards means the image did not load.
						battleImage.material = new Material(Shader.Find("Unlit/Transparent Colored"));
						yield return StartCoroutine(NetworkManager.I.SetMaterial(this.gameObject, battleImage.material, DB_SeasonImage.O.Repository, Loading.Image));	
                        if (battleImage.material.mainTexture != null)
						{
                            // Loading Effect
                            if (battleEffectRoot != null && String.IsNullOrEmpty(Loading.Effect) == false)
                            {
                                yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, Loading.Effect));
                                GameObject refEffect = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, Loading.Effect);
                                if (refEffect != null)
                                {
                                    GameObject instEffect = AddChild(battleEffectRoot, refEffect);
                                    InstBattleList.Add(instEffect);
                                    ctrlRenderQueuePack packRQ = instEffect.GetComponent<ctrlRenderQueuePack>();
                                    if (packRQ != null && battleEffectRoot != null)
                                    {
                                        packRQ.SetWidget(battleImage);
                                    }
                                }
                            }

                            battleDesc.text = Loading.Desc;
                        }
						else
						{
							Type = 100;		
						}
						
					}
					else
					{
						Type = 100;		
					}

				}
				else
				{
					Type = 100;		
				}
			}

            if( Type > 50 )
            {
                // Picks an ID from 1 to the table's row count; for example, 8 rows give IDs 1 to
                // 8.
                int InfoID = UnityEngine.Random.Range(0, CT_LoadingInfos.I.Table.Count) + 1;
                var LoadingR = CT_LoadingInfos.I[InfoID];
                    
				// If no row is found, the image, effect and description are all left as they were.
				if( LoadingR != null )
				{
					if( battleImage != null && String.IsNullOrEmpty( LoadingR.Image) == false )
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, LoadingR.Image));
						// The Tex2DBack bundle gives a Material, and both its material and its
						// texture are assigned to the image.
						var matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, LoadingR.Image);
						if( matBackground != null && battleImage != null)
						{
							battleImage.material = matBackground;
							battleImage.mainTexture = matBackground.mainTexture;
						}

					}
					if( battleEffectRoot != null && String.IsNullOrEmpty( LoadingR.Effect ) == false )
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, LoadingR.Effect));
                        GameObject refEffect = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, LoadingR.Effect);
                        if (refEffect != null)
                        {
                            GameObject instEffect = AddChild(battleEffectRoot, refEffect);
                            InstBattleList.Add(instEffect);
                            ctrlRenderQueuePack packRQ = instEffect.GetComponent<ctrlRenderQueuePack>();
                            if (packRQ != null && battleEffectRoot != null)
                            {
                                packRQ.SetWidget(battleImage);
                            }                        
                        }
					}
					// The description is set even when no image or effect was loaded.
					battleDesc.text = LoadingR.Description;
				}
			}
		}

        // For Battle this is LoadingVisible, so the battle layout appears only after the image and
        // the effects have loaded.
        if (NextFunc != null)
        {
            NextFunc(loadingType);
        }

        yield return null;
    }

    /// <summary>
    /// Values other than the four listed do nothing.
    /// </summary>
    public void Loading(SSL.eLoadingVis loadingType = SSL.eLoadingVis.Data)
    {
        switch (loadingType)
        {
            case SSL.eLoadingVis.Data:
            case SSL.eLoadingVis.Network:
            case SSL.eLoadingVis.DataWait:
                LoadingVisible(loadingType);
                break;
            case SSL.eLoadingVis.Battle:
                StartCoroutine(LoadingBattle(loadingType, LoadingVisible));
                break;
        }
    }

    public void LoadingVisible(SSL.eLoadingVis loadingType)
    {
        // Turns on only the icon rotation and the layout root that match the mode, and turns off
        // the other three.
        icon_Loading[(int)SSL.eLoadingVis.Data].enabled = loadingType == SSL.eLoadingVis.Data;
        icon_Loading[(int)SSL.eLoadingVis.Network].enabled = loadingType == SSL.eLoadingVis.Network;
        icon_Loading[(int)SSL.eLoadingVis.Battle].enabled = loadingType == SSL.eLoadingVis.Battle;
		icon_Loading[(int)SSL.eLoadingVis.DataWait].enabled = loadingType == SSL.eLoadingVis.DataWait;

        layoutRoot[(int)SSL.eLoadingVis.Data].SetActive(loadingType == SSL.eLoadingVis.Data);
        layoutRoot[(int)SSL.eLoadingVis.Network].SetActive(loadingType == SSL.eLoadingVis.Network);
        layoutRoot[(int)SSL.eLoadingVis.Battle].SetActive(loadingType == SSL.eLoadingVis.Battle);
		layoutRoot[(int)SSL.eLoadingVis.DataWait].SetActive(loadingType == SSL.eLoadingVis.DataWait);
    }
}
