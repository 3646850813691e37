/*
 * Renders each battle party's card, player parties first and then enemy parties, into the camera's
 * render texture one at a time, then notifies the caller through SendMessage. StartRenderTexture
 * gathers the parties and stores the callback; BuildRT loads each card into the parent layout's
 * card object and renders it. A helper can also write a render texture to a PNG file.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ctrlCameraCardRT : sslControlUnit
{
	private Camera cam = null;
	private layoutBattle parent = null;
	
	private GameObject target = null;
	private string targetFunc = string.Empty;
	
	/// <summary>
	/// Parties to render, rebuilt on each StartRenderTexture call.
	/// </summary>
	private List<sysBattleParty> cardList = new List<sysBattleParty>();
	private List<GameObject> waitStack = new List<GameObject>();

	/// <summary>
	/// Builds a path beside the data folder. For example, prefix "card" at 216×300 gives
	/// ScreenShots/card-216x300.png.
	/// </summary>
	private static string ScreenShotName(int width, int height, string prefix) {
		return string.Format("{0}/../ScreenShots/{1}-{2}x{3}.png", 
              Application.dataPath, prefix,
		                     width, height);
	}

	/// <summary>
	/// Binds the render texture so ReadPixels reads its pixels from the origin, encodes them to PNG
	/// and writes the file, then restores the previous active texture.
	/// </summary>
	protected void ScreenShot(RenderTexture RT, int width, int height, string prefix) {
		RenderTexture defaultRT = RenderTexture.active;
		
		// Bind render texture
		RenderTexture.active = RT;

		// Make a screenshot
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
	    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		// Write the screenshot to a file for inspection
		byte[] png = tex.EncodeToPNG();
		string filename = ScreenShotName(width, height, prefix);
		File.WriteAllBytes(filename, png);
		
		// Release render texture from being bound
		RenderTexture.active = defaultRT;
	}

	
	protected override void Awake ()
	{
		base.Awake ();
		cardList.Clear();
		waitStack.Clear();
	}
	
	// option ならレンダリングテクスチャに強制再レンダリング
	public void StartRenderTexture(GameObject sender, string function, sysBattleInfo users, int width, int height)
	{
		// The Camera on this object and a layoutBattle on the sender are both required. If either
		// is missing, it returns with no callback.
		cam = gameObject.GetComponent<Camera>();
		if(null == cam)
			return;
		
		parent = sender.gameObject.GetComponent<layoutBattle>();
		if(null == parent)
			return;
		
		cardList.Clear();
		foreach(var party in users.Player.partys)
			cardList.Add(party.Value);
		foreach(var party in users.Enemy.partys)
			cardList.Add(party.Value);
		
		target = sender;
		targetFunc = function;
		
		waitStack.Clear();
		StartCoroutine(BuildRT());
	}
	
	/// <summary>
	/// Sets up each party as an inventory card or a monster card and waits for that setup. A party
	/// of neither type is still rendered with whatever the card object last showed.
	/// </summary>
	private IEnumerator BuildRT()
	{
		InventoryData userData = null;
		MonsterData monsterData = null;
		
		parent.GetCardRT().gameObject.SetActive(true);
		// The texture is captured once because the target is cleared after each render.
		RenderTexture cardTarget = cam.targetTexture;
		foreach(sysBattleParty party in cardList)
		{
			userData = party.data as InventoryData;
			if(null != userData)
			{
 				yield return StartCoroutine(parent.GetCardRT().CardSetting(userData));
			}
			else
			{
				monsterData = party.data as MonsterData;
				if(null != monsterData)
				{
					yield return StartCoroutine(parent.GetCardRT().MonsterCardSetting(monsterData));
				}
			}
			// Renders at frame end so the card setup has been drawn, then waits another frame
			// before releasing the target.
			yield return new WaitForEndOfFrame();
			cam.targetTexture = cardTarget;
			cam.Render();
			yield return new WaitForEndOfFrame();
			// Clears the target after each card; it is set again before the next render.
			cam.targetTexture = null;
		}
		
		// Unbinds any active render texture before the callback.
		RenderTexture.active = null;
		
		if(null != target && false == string.IsNullOrEmpty(targetFunc))
			target.SendMessage(targetFunc, base.gameObject);
		
		yield return null;
	}
	
	/// <summary>
	/// Removes this object from waitStack after the camera renders, when the stack is not empty.
	/// </summary>
	void OnPostRender()
	{
		if(waitStack.Count > 0)
			waitStack.Remove(gameObject);
	}
	
}
