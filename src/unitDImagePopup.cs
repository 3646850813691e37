/*
 * Shows images on one UITexture in a popup, either a set of bundle-loaded materials the user can
 * page through or a single material fetched from a URL. SetLossyImage pauses the notification
 * bottom, disables the dialog, loads each named asset into ImageList, shows the first one with a
 * scale-in tween and then re-enables the dialog. OnNextClick cycles through that list.
 * OnCloseClick destroys the loaded materials, runs the optional callback, restores input and hides
 * the popup. Initialize makes OnCloseClick the Android back-button action and Shutdown removes it,
 * so the back key and the close button take the same path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Japan = Dorvaria.Japan;

public class unitDImagePopup : sslDialogUnit
{
    [SerializeField]
    UITexture texImage;

    [SerializeField]
    GameObject nextButton;

    /// <summary>
    /// Materials in load order; ImageIndex points into this list, and OnCloseClick destroys every
    /// entry in it.
    /// </summary>
    List<Material> ImageList = new List<Material>();
    int ImageIndex;

    /// <summary>
    /// Callback stored by SetLossyImage and invoked once on close, before input is restored and the
    /// popup hides.
    /// </summary>
    System.Action _ClickEvent;
    /// <summary>
    /// Length in seconds of the scale-in tween that SetLossyImage plays when the first image
    /// appears.
    /// </summary>
    public float scaleTime = 0.25f;
    
    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        Japan.AndroidManager.I.SetBackButtonAction(OnCloseClick);
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        Japan.AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    
    public IEnumerator SetLossyImage(SSL.ePathT pathT, List<string> imageNames, System.Action ClickEvent = null)
    {
        // This pause is lifted only in OnCloseClick, so each opening through this method is
        // expected to end with a close.
        sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);

        // The dialog stays disabled while bundles load and is enabled again only at the end, after
        // the short wait.
        DialogDisable();

        gameObject.SetActive(true);

        _ClickEvent = ClickEvent;

        // The button is shown early for multi-image requests, and its state is set again below
        // from the number of materials actually loaded.
        if (imageNames.Count > 1)
        {
            nextButton.SetActive(true);
        }
        // Each name is loaded from the bundle category matching pathT and appended, so Tex2DNpc
        // with names "a" and "b" adds two materials in that order. A pathT outside the six listed
        // cases ends the coroutine at the first name, with no image shown.
        for (int i = 0; i < imageNames.Count; i++)
        {
            switch (pathT)
            {
                case SSL.ePathT.Tex2DBack:
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, imageNames[i], true));
                    ImageList.Add(GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, imageNames[i]));
                    break;
                case SSL.ePathT.Tex2DDungeon:
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, imageNames[i], true));
                    ImageList.Add(GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, imageNames[i]));
                    break;
                case SSL.ePathT.Tex2DNpc:
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, imageNames[i], true));
                    ImageList.Add(GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, imageNames[i]));
                    break;
                case SSL.ePathT.Tex2DWorld:
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DWorld, imageNames[i], true));
                    ImageList.Add(GetBundleAsset<Material>(SSL.ePathT.Tex2DWorld, imageNames[i]));
                    break;
                case SSL.ePathT.Tex2DBanner:
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBanner, imageNames[i], true));
                    ImageList.Add(GetBundleAsset<Material>(SSL.ePathT.Tex2DBanner, imageNames[i]));
                    break;
                case SSL.ePathT.Tex2DTut:
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DTut, imageNames[i], true));
                    ImageList.Add(GetBundleAsset<Material>(SSL.ePathT.Tex2DTut, imageNames[i]));
                    break;
                default:
                    yield break;
            }
        }

        // With an empty name list nothing was loaded, and the coroutine ends without showing an
        // image.
        if (ImageList.Count == 0)
        {
            yield break;
        }

        // A single image hides the next button, because cycling would only show the same material
        // again.
        if (ImageList.Count == 1)
        {
            nextButton.SetActive(false);
        }
        else
        {
            nextButton.SetActive(true);
        }

        ImageIndex = 0;
        Material matBackground = ImageList[ImageIndex];

        if (matBackground != null && texImage != null)
        {
            texImage.material = matBackground;
            texImage.mainTexture = matBackground.mainTexture;
        }

        // An existing TweenScale is reused and only added when absent; resetting it makes every
        // opening grow the image from 0.3 to full size over scaleTime.
        TweenScale TScale = texImage.gameObject.GetComponent<TweenScale>();
        if (TScale == null)
        {
            TScale = texImage.gameObject.AddComponent<TweenScale>();
        }
        if (TScale != null)
        {
            TScale.enabled = true;
            TScale.from = new Vector3(0.3f, 0.3f, 0.3f);
            TScale.to = new Vector3(1.0f, 1.0f, 1.0f);
            TScale.duration = scaleTime;
            TScale.style = UITweener.Style.Once;
            TScale.ResetToBeginning();
        }

        // Input stays off for the first 0.1 seconds of the tween before the dialog is enabled.
        yield return new WaitForSeconds(0.1f);

        DialogEnable();
    }

    /// <summary>
    /// Fills a new material with the Unlit/Transparent Colored shader from a URL. If no main
    /// texture arrives, a notice is shown and the popup is hidden. This material is not added to
    /// ImageList.
    /// </summary>
    public IEnumerator LoadTexture(string URL)
    {
        Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));

        yield return StartCoroutine(Japan.NetworkManager.I.SetMaterial(texImage.gameObject, mat, URL));

        // A material that still has no main texture after the request is treated as a failed
        // download.
        if (mat.mainTexture == null)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("EventInformationPopup"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Tina));
            Hide();
            yield break;
        }
        if (mat != null && texImage != null)
        {
            texImage.material = mat;
            texImage.mainTexture = mat.mainTexture;
        }
    }

    public void OnNextClick()
    {
        // The index wraps around, so with three images it goes from 2 to 0.
        ImageIndex++;
        if (ImageIndex >= ImageList.Count)
        {
            ImageIndex = 0;
        }

        Material matBackground = ImageList[ImageIndex];

        if (matBackground != null && texImage != null)
        {
            texImage.material = matBackground;
            texImage.mainTexture = matBackground.mainTexture;
        }
    }
    
    public void OnCloseClick()
    {
        // The widget's references are cleared first, so it does not keep pointing at the materials
        // destroyed below.
        texImage.material = null;
        texImage.mainTexture = null;

        for (int i = 0; i < ImageList.Count; i++)
        {
            Material tmpMaterial = ImageList[i] as Material;
            Destroy(tmpMaterial);
        }

        sslProcess.I.Sound.Play_Sound(SSL.eSystemSound.SSL_SND_BUTTON_003);

        if (_ClickEvent != null)
        {
            _ClickEvent();
        }

        // Restores all input and lifts the bottom pause set in SetLossyImage before the popup
        // hides.
        sslProcess.I.GetInput.SetClickAllowAll();
        sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
        Hide();
    }
}
