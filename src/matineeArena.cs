/*
 * Plays an arena encounter animation in two coroutines. ArenaActive slides the two info panels and
 * then the two VS objects in from x ±750 to the centre, plays the action animation and sounds, and
 * spawns effects under posRoot whose render queue is bound to the layoutArenaEncounter background
 * on the same object. ArenaPasive reverses the slides, removes the effects and then runs an
 * optional callback. Both pause the bottom notification while they run.
 */
using System;
using System.Collections;
using UnityEngine;

public class matineeArena : MonoBehaviour
{
  public GameObject[] infoPanel = new GameObject[2];

  public GameObject[] objVs = new GameObject[2];

  public GameObject[] effect = new GameObject[3];

  public GameObject[] objEncounter = new GameObject[2];

  public GameObject animObj;

  public GameObject[] attackOrderEffect = new GameObject[3];

  public GameObject posRoot;

  // Slots of the per-side arrays: the two sides, then the centre.
  public enum pos
  {
    LEFT = 0,
    RIGHT,
    CENTER,
  }

  /// <summary>
  /// Indexes the three-slot order effect arrays, so it must be 0 to 2; ArenaActive spawns that
  /// effect together with the one in slot 2.
  /// </summary>
  public int attackOeder;

  private TweenPosition[] twpInfoPanel = new TweenPosition[2];

  private TweenPosition[] twpObjVs = new TweenPosition[2];

  /// <summary>
  /// Slot 0 is destroyed 3 s after it spawns; slot 1 lasts until ArenaPasive or OnDestroy.
  /// </summary>
  private GameObject[] instEffect = new GameObject[2];

  private GameObject[] instAttackOrderEffect = new GameObject[3];

  private Animation instAnimObj;

  /// <summary>
  /// Side indices (left, right) that each slide loop walks.
  /// </summary>
  private int[] objNum = new int[2]
  {
    0,
    1
  };

  /// <summary>
  /// Index 0 is the step delay in ArenaActive, index 1 the step delay in ArenaPasive.
  /// </summary>
  private float[] delayTime = new float[2]
  {
    0.2f,
    0.3f
  };

  /// <summary>
  /// Off-screen start positions for left and right, mirrored about the centre endObj.
  /// </summary>
  private Vector3[] strObj = new Vector3[2]
  {
    new Vector3(-750f, 0f, -1f),
    new Vector3(750f, 0f, -1f)
  };

  private Vector3 endObj = new Vector3(0f, 0f, -1f);

  private void Awake()
  {
    // Tweens and the animation are cached only when the arrays and animObj are set; otherwise the
    // coroutines find null components.
    if (infoPanel.Length != 0 && objVs.Length != 0 && objEncounter.Length != 0 && objVs != null && animObj != null && effect.Length != 0)
    {
      for (int i = 0; i < 2; i++)
      {
        twpInfoPanel[i] = infoPanel[i].GetComponent<TweenPosition>();
        twpObjVs[i] = objVs[i].GetComponent<TweenPosition>();
      }
      instAnimObj = animObj.GetComponent<Animation>();
      // The centre effect stays hidden until ArenaActive shows it.
      effect[2].SetActive(value: false);
    }
  }

  /// <summary>
  /// Steps are 0.2 s apart, then pauses of 0.4 s and 0.1 s come before the order effects, about 1.1
  /// s in total.
  /// </summary>
  public IEnumerator ArenaActive()
  {
    sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
    effect[2].SetActive(value: true);
    foreach (int side in objNum)
    {
      twpInfoPanel[side].from = strObj[side];
      twpInfoPanel[side].to = endObj;
      twpInfoPanel[side].enabled = true;
      twpInfoPanel[side].ResetToBeginning();
    }
    yield return new WaitForSeconds(delayTime[0]);
    instAnimObj.Play("action");
    sslProcess.I.Sound.Play_Sound(214);
    yield return new WaitForSeconds(delayTime[0]);
    foreach (int side in objNum)
    {
      twpObjVs[side].from = strObj[side];
      twpObjVs[side].to = endObj;
      twpObjVs[side].enabled = true;
      twpObjVs[side].ResetToBeginning();
    }
    instEffect[1] = NGUITools.AddChild(posRoot, effect[1]);
    if (instEffect[1] != null)
    {
      ctrlRenderQueuePack component = instEffect[1].GetComponent<ctrlRenderQueuePack>();
      if (component != null)
      {
        component.SetWidget(base.gameObject.GetComponent<layoutArenaEncounter>().texBackground);
      }
    }
    yield return new WaitForSeconds(delayTime[0]);
    instEffect[0] = NGUITools.AddChild(posRoot, effect[0]);
    if (instEffect[0] != null)
    {
      ctrlRenderQueuePack component = instEffect[0].GetComponent<ctrlRenderQueuePack>();
      if (component != null)
      {
        component.SetWidget(base.gameObject.GetComponent<layoutArenaEncounter>().texBackground);
      }
    }
    Destroy(instEffect[0], 3f);
    yield return new WaitForSeconds(0.4f);
    sslProcess.I.Sound.Play_Sound(226);
    yield return new WaitForSeconds(0.1f);
    instAttackOrderEffect[2] = NGUITools.AddChild(posRoot, attackOrderEffect[2]);
    instAttackOrderEffect[attackOeder] = NGUITools.AddChild(posRoot, attackOrderEffect[attackOeder]);
    if (instAttackOrderEffect[2] != null)
    {
      ctrlRenderQueuePack component = instAttackOrderEffect[2].GetComponent<ctrlRenderQueuePack>();
      if (component != null)
      {
        component.SetWidget(base.gameObject.GetComponent<layoutArenaEncounter>().texBackground);
      }
    }
    if (instAttackOrderEffect[attackOeder] != null)
    {
      ctrlRenderQueuePack component = instAttackOrderEffect[attackOeder].GetComponent<ctrlRenderQueuePack>();
      if (component != null)
      {
        component.SetWidget(base.gameObject.GetComponent<layoutArenaEncounter>().texBackground);
      }
    }
    sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
  }

  /// <summary>
  /// Each of the three steps waits 0.3 s, so nextAction runs about 0.9 s after the start.
  /// </summary>
  public IEnumerator ArenaPasive(Action nextAction = null)
  {
    sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);
    instAnimObj.Play("pasive");
    sslProcess.I.Sound.Play_Sound(222);
    yield return new WaitForSeconds(delayTime[1]);
    Destroy(instEffect[1]);
    foreach (int side in objNum)
    {
      twpObjVs[side].from = endObj;
      twpObjVs[side].to = strObj[side];
      twpObjVs[side].enabled = true;
      twpObjVs[side].ResetToBeginning();
    }
    yield return new WaitForSeconds(delayTime[1]);
    foreach (int side in objNum)
    {
      twpInfoPanel[side].from = endObj;
      twpInfoPanel[side].to = strObj[side];
      twpInfoPanel[side].enabled = true;
      twpInfoPanel[side].ResetToBeginning();
    }
    yield return new WaitForSeconds(delayTime[1]);
    effect[2].SetActive(value: false);
    foreach (GameObject orderEffect in instAttackOrderEffect)
    {
      Destroy(orderEffect);
    }
    nextAction?.Invoke();
    sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
  }

  /// <summary>
  /// Removes effect slot 1 in case ArenaPasive never ran.
  /// </summary>
  private void OnDestroy()
  {
    Destroy(instEffect[1]);
    instEffect = null;
    effect = null;
  }
}
