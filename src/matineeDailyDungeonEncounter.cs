/*
 * Plays the daily dungeon encounter animation in and out. Awake caches the position tweens of two
 * info panels and two VS objects and applies the encounter materials' textures. DailyDungeonActive
 * slides each pair from its side at x -750 or 750 to the centre, plays the action animation and
 * spawns two effects under pos; DailyDungeonPasive plays the reverse and then runs the optional
 * callback. Both pause bottom notifications while they run, and instEffect[1] lives from
 * DailyDungeonActive until DailyDungeonPasive or OnDestroy removes it.
 */
using UnityEngine;
using System.Collections;

public class matineeDailyDungeonEncounter : MonoBehaviour
{
	public GameObject[]	infoPanel = new GameObject[2];
	public GameObject[]	objVs = new GameObject[2];
	public GameObject	animObj;
	public GameObject[] effect = new GameObject[3];
	public GameObject	pos;
	public GameObject[] objEncounter = new GameObject[2];
	public Material[] texEncounter = new Material[2];

	Animation			instAnimObj;

	TweenPosition[]		twpInfoPanel = new TweenPosition[2];
	TweenPosition[]		twpObjVs = new TweenPosition[2];

	GameObject[]		instEffect = new GameObject[2];

	/// <summary>
	/// Start points per side, index 0 on the left and index 1 on the right; each tween runs between
	/// its side's entry here and endObj at the centre.
	/// </summary>
	Vector3[]			strObj = new Vector3[] { new Vector3( -750.0f, 0.0f, -1.0f), new Vector3( 750.0f, 0.0f, -1.0f) };
	Vector3				endObj = new Vector3( 0.0f, 0.0f, -1.0f );
	int[]				objNum = new int[] { 0, 1 };

	/// <summary>
	/// Step delays: 0.2 s between DailyDungeonActive steps (0.6 s in total) and 0.3 s for
	/// DailyDungeonPasive (0.9 s in total).
	/// </summary>
	float[]				delayTime = new float[] { 0.2f, 0.3f };

	void Awake()
	{
		// The loop below always uses indices 0 and 1, so infoPanel, objVs, objEncounter and
		// texEncounter each need at least two entries.
		if (infoPanel.Length > 0 && objVs.Length > 0 && objEncounter.Length > 0 &&  objVs != null && animObj != null && effect.Length > 0 && texEncounter.Length > 0)
		{
			for (int i = 0; i < 2; i++)
			{
				twpInfoPanel[i] = infoPanel[i].GetComponent<TweenPosition>();
				twpObjVs[i] = objVs[i].GetComponent<TweenPosition>();

				Renderer texRender = objEncounter[i].GetComponent<Renderer>();
				if( texRender != null )
				{
					texRender.material.SetTexture("_MainTex", texEncounter[i].mainTexture );
				}
			}
			instAnimObj = animObj.GetComponent<Animation>();
			
			// The third effect stays hidden until DailyDungeonActive shows it.
			effect[2].SetActive(false);
		}
	}

	public IEnumerator DailyDungeonActive()
	{
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase( true );

		effect[2].SetActive( true );

		foreach(int objNum in objNum)
		{
			twpInfoPanel[objNum].from = strObj[objNum];
			twpInfoPanel[objNum].to = endObj;
			twpInfoPanel[objNum].enabled = true;
			twpInfoPanel[objNum].ResetToBeginning();
		}
		yield return new WaitForSeconds(delayTime[0]);

		instAnimObj.Play("action");
		sslProcess.I.Sound.Play_Sound( 214 );
		yield return new WaitForSeconds(delayTime[0]);

		foreach(int objNum in objNum)
		{
			twpObjVs[objNum].from = strObj[objNum];
			twpObjVs[objNum].to = endObj;
			twpObjVs[objNum].enabled = true;
			twpObjVs[objNum].ResetToBeginning();
		}

		// instEffect[1] is kept so DailyDungeonPasive can remove it; instEffect[0] below destroys
		// itself after 3 s.
		instEffect[1] = NGUITools.AddChild(pos, effect[1]);
		if( instEffect[1] != null )
		{
			ctrlRenderQueuePack rqPack = instEffect[1].GetComponent<ctrlRenderQueuePack>();
			if( rqPack != null )
			{
				// Passes the background of the layoutDailyDungeonEncounter on this same object to
				// the effect's ctrlRenderQueuePack.
				rqPack.SetWidget( this.gameObject.GetComponent<layoutDailyDungeonEncounter>().background );
			}
		}

		yield return new WaitForSeconds(delayTime[0]);

		instEffect[0] = NGUITools.AddChild(pos, effect[0]);
		if( instEffect[0] != null )
		{
			ctrlRenderQueuePack rqPack = instEffect[0].GetComponent<ctrlRenderQueuePack>();
			if( rqPack != null )
			{
				rqPack.SetWidget( this.gameObject.GetComponent<layoutDailyDungeonEncounter>().background );
			}
		}
		Destroy( instEffect[0], 3.0f);

		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase( false );
	}

	public IEnumerator DailyDungeonPasive( System.Action nextAction = null )
	{
		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase( true );

		instAnimObj.Play("pasive");
		sslProcess.I.Sound.Play_Sound( 222 );
		yield return new WaitForSeconds(delayTime[1]);

		Destroy(instEffect[1]);

		foreach(int objNum in objNum)
		{
			twpObjVs[objNum].from = endObj;
			twpObjVs[objNum].to = strObj[objNum];
			twpObjVs[objNum].enabled = true;
			twpObjVs[objNum].ResetToBeginning();
		}
		yield return new WaitForSeconds(delayTime[1]);

		foreach(int objNum in objNum)
		{
			twpInfoPanel[objNum].from = endObj;
			twpInfoPanel[objNum].to = strObj[objNum];
			twpInfoPanel[objNum].enabled = true;
			twpInfoPanel[objNum].ResetToBeginning();
		}
		yield return new WaitForSeconds(delayTime[1]);

		effect[2].SetActive( false );

		// nextAction runs before notifications are unpaused.
		if ( null != nextAction )
		{
			nextAction();
		}

		sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase( false );
	}

	void OnDestroy()
	{
		Destroy( instEffect[1] );
		instEffect = null;
		effect = null;
	}
}
