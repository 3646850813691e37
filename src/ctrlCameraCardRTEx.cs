/*
 * Renders a list of cards or thumbnails through the attached camera into a RenderTexture and saves
 * each as a PNG file. StartCardScreenshot drives a coroutine over the list: it prepares the card
 * or thumbnail object, renders the camera into the target texture, and hands it to
 * ScreenShot_Tool. ScreenShot_Tool reads the pixels back and writes them to the path built by
 * ScreenShotName_Tool. renderedNameList is shared across calls on the same component, so an image
 * name already rendered is counted but never rendered again until the object is destroyed.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

public class ctrlCameraCardRTEx : sslControlUnit
{
    /// <summary>
    /// Maps an image name to how many times it was requested; presence of a key is what suppresses
    /// a repeat render.
    /// </summary>
    private Dictionary<string, int> renderedNameList = new Dictionary<string, int>();

    private void OnDestroy()
    {
        renderedNameList.Clear();
        renderedNameList = null;
    }

    private static string ScreenShotName_Tool(string prefix, string targetCardPath, bool isTestMode = false)
    {
        if (Directory.Exists(targetCardPath) == false)
        {
            Directory.CreateDirectory(targetCardPath);
        }

        // The path is plain concatenation, so targetCardPath must end with a separator, e.g.
        // "out/" and "card01" give "out/card01.png".
        return string.Format("{0}{1}.png", targetCardPath, prefix);
    }

    protected void ScreenShot_Tool(RenderTexture RT, int width, int height, string prefix, string targetPath = "", bool isTestMode = false)
    {
        RenderTexture cacheRT = RenderTexture.active;
        // ReadPixels copies from RenderTexture.active, so RT must be made active first; the
        // previous one is restored after the file is written.
        RenderTexture.active = RT;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        //[iOS] 貼り付けたカードの画面写像が粗くなるのを防ぐために異方位フィルタを有効化
        tex.anisoLevel = 9;

        tex.filterMode = FilterMode.Bilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        string path = ScreenShotName_Tool(prefix, targetPath, isTestMode);

        File.WriteAllBytes(path, bytes);
        RenderTexture.active = cacheRT;

        if (null != tex)
        {
            // Texture2D holds native memory that the garbage collector does not free, so it is
            // destroyed explicitly.
            Destroy(tex);
            tex = null;
        }
    }

    public IEnumerator StartCardScreenshot(List<CT_CardInfos.Row> sourceCardList, ctrlRTCard_Tool sourceCard, ctrlRTThumbnail_Tool sourceThumbnail, RenderTexture targetRT, int tRTWidth, int tRTHeight, sslCardMaker.CardShotType currentCardType, string cardPath, string cardTargetPath, GameObject caller, string func, int maxShotCount = 0, bool eroEvent = false)
    {
        if (sourceCardList == null || (null == sourceCard && null == sourceThumbnail) || (null == targetRT))
        {
            yield break;
        }

        var camera = gameObject.GetComponent<Camera>();
        if (null == camera)
        {
            yield break;
        }

        // Zero or less means no limit on the number of shots.
        int maxTargetCount = maxShotCount;
        string prefix = string.Empty;
        switch (currentCardType)
        {
            case sslCardMaker.CardShotType.Normal_Card: prefix = "Normal"; break;
            case sslCardMaker.CardShotType.Big_Card: prefix = "Big"; break;
            case sslCardMaker.CardShotType.Battle_Thumbnail: prefix = "BT"; break;
            case sslCardMaker.CardShotType.Thumbnail: prefix = "Thumbnail"; break;
        }

        int currCreatedCardCount = 0;
        string targetCardImageName = string.Empty;
        foreach (var c in sourceCardList)
        {
            var cardInfoR = CT_CardInfos.I[c.CardID];
            //現在作成しているブラウザタイプが生成数の最大を超えている場合
            if (0 < maxTargetCount && maxTargetCount <= currCreatedCardCount)
            {
                yield break;
            }
            //カード情報が取得できない場合
            if (null == cardInfoR)
            {
                // A missing row ends the whole run, and the caller is then not notified.
                yield break;
            }

			if (null != sourceCard)
			{
				sourceCard.gameObject.SetActive(true);
			}
			else if (null != sourceThumbnail)
			{
				sourceThumbnail.gameObject.SetActive(true);
			}
			switch (currentCardType)
			{
				case sslCardMaker.CardShotType.Normal_Card:
					targetCardImageName = cardInfoR.NormalImage;
					break;

				case sslCardMaker.CardShotType.Big_Card:
					targetCardImageName = cardInfoR.BigImage;
					break;

				case sslCardMaker.CardShotType.Battle_Thumbnail:
					targetCardImageName = cardInfoR.BattleThumbnail;
					break;

				case sslCardMaker.CardShotType.Thumbnail:
					targetCardImageName = cardInfoR.IconThumbnail;
					break;
			}
			// A repeated image name only increments its count and produces no new file.
			if (renderedNameList.ContainsKey(targetCardImageName) == true)
			{
				var shotCount = renderedNameList[targetCardImageName];
				renderedNameList[targetCardImageName] = ++shotCount;
			}
			else
			{
				renderedNameList.Add(targetCardImageName, 1);

				if (currentCardType == sslCardMaker.CardShotType.Normal_Card ||
					currentCardType == sslCardMaker.CardShotType.Big_Card)
				{
					yield return StartCoroutine(sourceCard.CardSetting(cardInfoR, currentCardType, cardPath, eroEvent));
				}
				else if (currentCardType == sslCardMaker.CardShotType.Battle_Thumbnail ||
					currentCardType == sslCardMaker.CardShotType.Thumbnail)
				{
					yield return StartCoroutine(sourceThumbnail.ThumbnailSetting(cardInfoR, currentCardType, cardPath, eroEvent));
				}
				//１フレーム待たないとレンダー済みテクスチャーが作られない
				yield return new WaitForEndOfFrame();

				camera.targetTexture = targetRT;
				camera.Render();
				// Waiting to the end of the frame after Render lets the texture contents settle
				// before they are read back.
				yield return new WaitForEndOfFrame();

				currCreatedCardCount++;
				// The image name becomes the file name.
				ScreenShot_Tool(targetRT, tRTWidth, tRTHeight, targetCardImageName, cardTargetPath, (0 < maxTargetCount));
				camera.targetTexture = null;
				yield return null;
			}
        }

        RenderTexture.active = null;
        if (null != caller && string.IsNullOrEmpty(func) == false)
        {
            // Reached only when the loop completes; every early yield break skips this
            // notification.
            caller.SendMessage(func);
        }
        yield return null;
    }
}
