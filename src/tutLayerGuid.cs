/*
 * Shows one tutorial step's guide overlay: four dark blocks framing a rectangular hole, a
 * background image loaded from a bundle, and an effect prefab. EnterTutorialLine locks the dialog
 * layer, builds each piece the row enables, then starts LeaveTutorialLine without waiting for it
 * and unlocks. LeaveTutorialLine removes pieces according to the row's Fade mode, may delete
 * tutorial data, and calls tutMgr.NextRun. Spawned objects are added to the inherited InstObjs
 * list. The removal steps find their pieces by searching under the attach parents, so those
 * parents should hold only this unit's widgets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SSL;
using Dorvaria.Japan;
using static Table.Enumerations;

public class tutLayerGuid : sslTutorialUnit
{
    // Inspector Assignment
    [SerializeField] protected UISprite dialogAtlas;
    
    /// <summary>
    /// Parent for the four hole-framing sprites; FadeOutGuidBlock collects every UISprite under it.
    /// </summary>
    [SerializeField] protected GameObject attachBlock;
    /// <summary>
    /// Parent for the guide effect instance created by CreateGuidEffect.
    /// </summary>
    [SerializeField] protected GameObject attachEffect;
    /// <summary>
    /// Parent for the background texture and its effect; CreateGuidEffect also searches it for a
    /// widget to take its render queue from.
    /// </summary>
    [SerializeField] protected GameObject attachImage;

    // Local Variable
    private CT_TutorialData.Row activeData;

    protected override void Awake()
    {
        base.Awake();

        // Only logs an error; later methods still dereference these parents.
        if (attachBlock == null || attachEffect == null || attachImage == null) Debug.LogError("tutLayerGuid in not Valid");
    }

    public override IEnumerator EnterTutorialLine(CT_TutorialData.Row data)
    {
        if (data == null) yield break;

        // The dialog layer stays locked until the pieces below have been built.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));

        // Make Data
        activeData = data;

        // bool.Parse accepts only "true" or "false" (case-insensitive), so any other non-empty
        // ParamCmd1 throws here.
        if (!string.IsNullOrEmpty(activeData.ParamCmd1) &&
            bool.Parse(activeData.ParamCmd1)) yield return StartCoroutine(DeleteTutorialData());
        // Blocks and image are built before the effect because CreateGuidEffect takes its
        // render-queue widget from whatever already sits under attachImage or attachBlock.
        if (activeData.IsBlock) yield return StartCoroutine(CreateGuidBlock(activeData));
        if (activeData.IsImage) yield return StartCoroutine(CreateBackImage(activeData));
        if (activeData.IsGuidEffect) yield return StartCoroutine(CreateGuidEffect(activeData));
        
        // Auto Complete Condition
        StartCoroutine(LeaveTutorialLine(activeData));

        // LeaveTutorialLine was started without being awaited; it runs up to its first yield
        // before this line, so its own LockDialog call has already begun when this unlock runs.
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

		yield return null;
    }
    public override IEnumerator LeaveTutorialLine(CT_TutorialData.Row data)
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));
        // Works on activeData stored by EnterTutorialLine; the data argument is not read.
        if (activeData != null)
        {
            // Each removal is awaited in turn, so an image fade-out's wait delays the following
            // steps and NextRun.
            if (activeData.IsBlock) yield return StartCoroutine(FadeOutGuidBlock(activeData));
            if (activeData.IsImage) yield return StartCoroutine(FadeOutBackImage(activeData));
            if (activeData.IsGuidEffect) yield return StartCoroutine(FadeOutGuidEffect(activeData));
        }

        if (!string.IsNullOrEmpty(activeData.ParamCmd2) &&
            bool.Parse(activeData.ParamCmd2)) yield return StartCoroutine(DeleteTutorialData());

        // Advances the tutorial only after cleanup and the optional delete have finished.
        tutMgr.NextRun();

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

		yield return null;
    }
    public override IEnumerator DeleteTutorialData()
    {
        // Adds nothing to the base behaviour; it waits for the base coroutine and then yields one
        // more frame.
        yield return StartCoroutine(base.DeleteTutorialData());

        yield return null;
    }

    // Assist Module
    private IEnumerator CreateBackImage(CT_TutorialData.Row data)
    {
        // A row with no image name creates nothing and logs nothing.
        if (string.IsNullOrEmpty(data.Image)) yield break;
        
        yield return StartCoroutine(LoadBundle(ePathT.Tex2DTut, data.Image, true));

        // The bundle must be loaded first; the asset is read as a Material, and its mainTexture
        // feeds the widget.
        Material matTut = GetBundleAsset<Material>(ePathT.Tex2DTut, data.Image, true);

        if (matTut != null)
        {
            UITexture texUI = NGUITools.AddWidget<UITexture>(attachImage);
            texUI.material = matTut;
            texUI.width = (int)data.ImageWidth;
            texUI.height = (int)data.ImageHeight;
            texUI.mainTexture = matTut.mainTexture;
            // With a top-left pivot at local zero, the image's top-left corner sits on
            // attachImage's origin and ImageWidth and ImageHeight extend right and down from it.
            texUI.pivot = UIWidget.Pivot.TopLeft;
            // Depth 2 draws the image above the blocks, which MakeBlock sets to depth 1.
            texUI.depth = 2;

            texUI.gameObject.transform.localPosition = Vector3.zero;

            InstObjs.Add(texUI.gameObject);

            // Fade
            if (data.Fade == eTutFade.ImageFadeIn || data.Fade == eTutFade.ImageFadeBoth)
            {
                TweenAlpha TAlpha = texUI.gameObject.AddComponent<TweenAlpha>();

                if (TAlpha != null)
                {
                    TAlpha.enabled   = true;
                    TAlpha.duration  = data.FadeDuring;
                    // Fade-in runs from 0.2 to full alpha over FadeDuring; ResetToBeginning makes
                    // it start from 0.2.
                    TAlpha.from     = 0.2f;
                    TAlpha.to       = 1.0f;
                    TAlpha.style    = UITweener.Style.Once;
                    TAlpha.ResetToBeginning();
                }
            }

            if (string.IsNullOrEmpty(data.ImageEffect) == false)
            {
                yield return StartCoroutine(LoadBundle(ePathT.Matinee, data.ImageEffect, true));

                GameObject prefMatinee = GetBundleAsset<GameObject>(ePathT.Matinee, data.ImageEffect, true);
                if (prefMatinee != null)
                {
                    GameObject instMatinee = NGUITools.AddChild(attachImage, prefMatinee);

                    ctrlRenderQueuePack renderQP = instMatinee.GetComponent<ctrlRenderQueuePack>();
                    // Ties the effect's render queue to the texture widget so it draws in step
                    // with the image.
                    if (renderQP != null) renderQP.SetWidget(texUI);

                    // Centres the effect on the work area: with the image anchored top-left and y
                    // growing downward as negative, (width/2, -height/2) is the middle, e.g. (640,
                    // -360) for 1280x720.
                    instMatinee.gameObject.transform.localPosition = new Vector3(sslProcess.I.ResWork.width * 0.5f, -sslProcess.I.ResWork.height * 0.5f, 0);
                
                    InstObjs.Add(instMatinee);
                }
                else Debug.LogError(string.Format("Tutorial Guid in not Exist ImageEffect FileData! > {0}", data.ImageEffect));
            }

            // Scrolling is added when either axis speed is non-zero; the completion callback is
            // passed by method name, so renaming OnImageScrollComplete breaks it.
            if (data.ImageScrollX != 0 || data.ImageScrollY != 0)
            {
                tutTextureFlow texFlow = texUI.gameObject.AddComponent<tutTextureFlow>();
                texFlow.InitTextureFlow(texUI, new Vector2(data.ImageScrollX, data.ImageScrollY), gameObject, "OnImageScrollComplete");
            }
        }
        else Debug.LogError(string.Format("Tutorial Guid in not Exist Image FileData! > {0}", data.Image));

        yield return null;
    }
    private IEnumerator CreateGuidBlock(CT_TutorialData.Row data)
    {
        List<UISprite> Blocks = new List<UISprite>();
        float screenWidth  = sslProcess.I.ResWork.width;
        float screenHeight = sslProcess.I.ResWork.height;

        Color spriteColor = new Color(0, 0, 0, 0);

        // HoleOutColor is "r,g,b" or "r,g,b,a" with 0–255 parts, e.g. "0,0,0,180" gives black at
        // alpha about 0.71; with fewer than three parts the colour stays transparent black, and
        // with exactly three parts alpha stays 0.
        if (string.IsNullOrEmpty(data.HoleOutColor) == false)
        {
            string[] colorUnit = data.HoleOutColor.Split(',');

            if (colorUnit.Length >= 3)
            {
                // float.Parse throws if a part is not a number.
                spriteColor.r = float.Parse(colorUnit[0].ToString()) / 255.0f;
                spriteColor.g = float.Parse(colorUnit[1].ToString()) / 255.0f;
                spriteColor.b = float.Parse(colorUnit[2].ToString()) / 255.0f;

                if (colorUnit.Length >= 4)
                {
                    spriteColor.a = float.Parse(colorUnit[3].ToString()) / 255.0f;
                }
            }
        }

        // Hole coordinates are measured from the top-left with y downward; each Rect stores the
        // piece's centre x, negated centre y, width and height rather than a corner.
        List<Rect> RectPiece = new List<Rect>();
        Vector2 posLT = Vector2.zero;
        Vector2 posRB = Vector2.zero;

        posLT.x = 0;
        posLT.y = 0;
        posRB.x = screenWidth;
        posRB.y = data.HoleCenterY - data.HoleHeight * 0.5f;
        // Example with a 1280x720 work area and a 200x100 hole centred at (640,360): this top
        // strip spans y 0–310, giving centre (640,-155) and size 1280x310.
        RectPiece.Add(new Rect((posLT.x + posRB.x) * 0.5f, -((posLT.y + posRB.y) * 0.5f), posRB.x - posLT.x, posRB.y - posLT.y));

        posLT.x = 0;
        posLT.y = data.HoleCenterY + data.HoleHeight * 0.5f;
        posRB.x = screenWidth;
        posRB.y = screenHeight;
        // Bottom strip, same example: y 410–720, giving centre (640,-565) and size 1280x310.
        RectPiece.Add(new Rect((posLT.x + posRB.x) * 0.5f, -((posLT.y + posRB.y) * 0.5f), posRB.x - posLT.x, posRB.y - posLT.y));

        posLT.x = 0;
        posLT.y = data.HoleCenterY - data.HoleHeight * 0.5f;
        posRB.x = data.HoleCenterX - data.HoleWidth * 0.5f;
        posRB.y = data.HoleCenterY + data.HoleHeight * 0.5f;
        // Left piece covers only the hole's rows: x 0–540, y 310–410, giving centre (270,-360) and
        // size 540x100.
        RectPiece.Add(new Rect((posLT.x + posRB.x) * 0.5f, -((posLT.y + posRB.y) * 0.5f), posRB.x - posLT.x, posRB.y - posLT.y));

        posLT.x = data.HoleCenterX + data.HoleWidth * 0.5f;
        posLT.y = data.HoleCenterY - data.HoleHeight * 0.5f;
        posRB.x = screenWidth;
        posRB.y = data.HoleCenterY + data.HoleHeight * 0.5f;
        // Right piece: x 740–1280 at the same rows, giving centre (1010,-360) and size 540x100.
        RectPiece.Add(new Rect((posLT.x + posRB.x) * 0.5f, -((posLT.y + posRB.y) * 0.5f), posRB.x - posLT.x, posRB.y - posLT.y));

        for (int bt = 0; bt < 4; ++bt)
        {
            UISprite spriteUI = NGUITools.AddWidget<UISprite>(attachBlock);            
            spriteUI.gameObject.name = string.Format("Block {0}", bt);
            MakeBlock(spriteUI, RectPiece[bt], spriteColor);
            Blocks.Add(spriteUI);

            InstObjs.Add(spriteUI.gameObject);
        }
	
        yield return null;
    }
    private void MakeBlock(UISprite sprite, Rect range, Color color)
    {
        if (sprite == null) return;

        // The Sliced type lets the sprite stretch to any piece size.
        sprite.atlas        = dialogAtlas.atlas;
        sprite.spriteName   = "tut_block";
        sprite.color        = color;
        sprite.depth        = 1;
        sprite.type         = UIBasicSprite.Type.Sliced;
        sprite.width        = (int)range.width;
        sprite.height       = (int)range.height;

        // range.x and range.y are the piece centres computed in CreateGuidBlock.
        sprite.gameObject.transform.localPosition  = new Vector3(range.x, range.y, 0);

        // A solid collider the size of the piece catches touches on the dimmed area, so only the
        // hole lets input through to what lies beneath.
        BoxCollider collider = sprite.gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = false;
        collider.size = new Vector3(range.width, range.height, 1.0f);

        UIButtonManaged btnManaged      = sprite.gameObject.AddComponent<UIButtonManaged>();
        btnManaged.duration             = 0f;
        // Pressed and hover colours match the normal colour and duration is 0, so a tap does not
        // visibly tint the block.
        btnManaged.pressed              = color;
        btnManaged.hover                = color;
        // Bound by method name; renaming OnBlockClick breaks this delegate.
        btnManaged.onClick.Add(new EventDelegate(this, "OnBlockClick"));
    }
    private IEnumerator CreateGuidEffect(CT_TutorialData.Row data)
    {
        // A row with no effect name creates nothing and logs nothing.
        if (string.IsNullOrEmpty(data.GuidEffect)) yield break;

        yield return StartCoroutine(LoadBundle(ePathT.Matinee, data.GuidEffect, true));

        GameObject prefMatinee = GetBundleAsset<GameObject>(ePathT.Matinee, data.GuidEffect, true);
        
        if (prefMatinee != null)
        {
            GameObject instMatinee = NGUITools.AddChild(attachEffect, prefMatinee);

            ctrlRenderQueuePack renderQP = instMatinee.GetComponent<ctrlRenderQueuePack>();
            if (renderQP != null)
            {
                // The effect's render queue follows the first widget under attachImage, falling
                // back to one under attachBlock; when neither exists it is left unchanged.
                UIWidget widget = attachImage.GetComponentInChildren<UIWidget>();

                if (widget != null) renderQP.SetWidget(widget);
                else
                {
                    widget = attachBlock.GetComponentInChildren<UIWidget>();
                    if (widget != null) renderQP.SetWidget(widget);
                }
            }

            // GuidEffectY is negated to match the y-down convention used for the hole.
            instMatinee.gameObject.transform.localPosition = new Vector3(data.GuidEffectX, -data.GuidEffectY, 0);

            InstObjs.Add(instMatinee);
        }
        else Debug.LogError(string.Format("Tutorial Guid in not Exist GuidEffect FileData! > {0}", data.GuidEffect));

        yield return null;
    }
    private IEnumerator FadeOutBackImage(CT_TutorialData.Row data)
    {
        // Only the first UITexture under attachImage is handled.
        UITexture texUI = attachImage.GetComponentInChildren<UITexture>();

        if (texUI != null)
        {
            // Fade
            if (data.Fade == eTutFade.ImageFadeOut || data.Fade == eTutFade.ImageFadeBoth)
            {
                // Fade-out runs from full alpha to 0.2 over FadeDuring.
                TweenAlpha TAlpha = texUI.gameObject.AddComponent<TweenAlpha>();
                
                if (TAlpha != null)
                {
                    TAlpha.enabled   = true;
                    TAlpha.duration  = data.FadeDuring;
                    TAlpha.from     = 1.0f;
                    TAlpha.to       = 0.2f;
                    TAlpha.style    = UITweener.Style.Once;
                    TAlpha.ResetToBeginning();
                }

                // The texture is destroyed only after the tween's duration has elapsed; with other
                // Fade modes it stays in place and in InstObjs.
                yield return new WaitForSeconds(data.FadeDuring);
                InstObjs.Remove(texUI.gameObject);
                Object.DestroyImmediate(texUI.gameObject, true);
            }
        }

        yield return null;
    }
    private IEnumerator FadeOutGuidBlock(CT_TutorialData.Row data)
    {
        UISprite[] spriteSet = attachBlock.GetComponentsInChildren<UISprite>();

        if (spriteSet.Length > 0)
        {
            // Fade
            if (data.Fade == eTutFade.BlockFadeOut || data.Fade == eTutFade.BlockFadeBoth)
            {
                // No tween is used: in a block fade-out mode every sprite is dropped from InstObjs
                // and destroyed at once, and in other modes all of them stay.
                for (int bt = 0; bt < spriteSet.Length; ++bt)
                {
                    InstObjs.Remove(spriteSet[bt].gameObject);
                    Object.DestroyImmediate(spriteSet[bt].gameObject, true);
                }
            }
        }

        yield return null;
    }
    private IEnumerator FadeOutGuidEffect(CT_TutorialData.Row data)
    {
        // Only waits one frame; effect instances stay under attachEffect and in InstObjs.
        yield return null;
    }

    /// <summary>
    /// Target of the callback that tutTextureFlow is given by name in CreateBackImage.
    /// </summary>
    public void OnImageScrollComplete(GameObject go)
    {

    }
    /// <summary>
    /// Target of each block's onClick delegate, bound by name in MakeBlock.
    /// </summary>
    public void OnBlockClick(GameObject go)
    {

    }
}
