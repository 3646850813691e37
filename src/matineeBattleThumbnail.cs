/*
 * Plays a skill highlight on up to eight thumbnail slots. SkillActive checks each SkillEffect
 * flag, spawns the EffectThumnail prefab at the scene object named for that slot and starts
 * SkillBoxActive once per set flag. SkillBoxActive picks the slot where both its SkillBox and
 * SkillEffect flags are set, moves SkillBox to that slot's x position while unfolding it
 * vertically, then after 2 seconds shrinks it to nothing and 0.3 seconds later sends it to x -726.
 */
using UnityEngine;
using System.Collections;

public class matineeBattleThumbnail : MonoBehaviour {
    /// <summary>
    /// Prefab cloned at each selected thumbnail; the clones are neither kept nor destroyed here.
    /// </summary>
    public Transform EffectThumnail;
    public GameObject SkillBox;
    /// <summary>
    /// Slot selectors: SkillEffectN spawns the effect at slot N, and SkillEffectN together with
    /// SkillBoxN moves the box to slot N.
    /// </summary>
    public bool SkillEffect0 = false;
    public bool SkillEffect1 = false;
    public bool SkillEffect2 = false;
    public bool SkillEffect3 = false;
    public bool SkillEffect4 = false;
    public bool SkillEffect5 = false;
    public bool SkillEffect6 = false;
    public bool SkillEffect7 = false;

    public bool SkillBox0 = false;
    public bool SkillBox1 = false;
    public bool SkillBox2 = false;
    public bool SkillBox3 = false;
    public bool SkillBox4 = false;
    public bool SkillBox5 = false;
    public bool SkillBox6 = false;
    public bool SkillBox7 = false;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        

    }

    /// <summary>
    /// Flags are checked in order 0 to 7, and each set flag adds its own effect and coroutine, so
    /// three set flags give three effects and three SkillBoxActive runs that act on the same
    /// tweens.
    /// </summary>
    void SkillActive()
    {
        if (SkillEffect0)
        {
            // GameObject.Find returns null when no active object has this name, so each
            // tagThumnailP object for a set flag must exist in the scene.
            GameObject Target = GameObject.Find("tagThumnailP0");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }


        if (SkillEffect1)
        {
            GameObject Target = GameObject.Find("tagThumnailP1");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }


        if (SkillEffect2)
        {
            GameObject Target = GameObject.Find("tagThumnailP2");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }


        if (SkillEffect3)
        {
            GameObject Target = GameObject.Find("tagThumnailP3");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }


        if (SkillEffect4)
        {
            GameObject Target = GameObject.Find("tagThumnailP4");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }


        if (SkillEffect5)
        {
            GameObject Target = GameObject.Find("tagThumnailP5");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }


        if (SkillEffect6)
        {
            GameObject Target = GameObject.Find("tagThumnailP6");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }

        if (SkillEffect7)
        {
            GameObject Target = GameObject.Find("tagThumnailP7");
            Instantiate(EffectThumnail, Target.transform.position, Quaternion.identity);
            StartCoroutine(SkillBoxActive());
        }
    }

    IEnumerator SkillBoxActive()
    {
        // Requires TweenPosition and TweenScale on SkillBox; only the position target is set, so
        // the move starts from the tween's existing from value.
        TweenPosition twSkillBox = SkillBox.GetComponent<TweenPosition>();
        TweenScale twSkillBoxScale = SkillBox.GetComponent<TweenScale>();
        // Slots are tested in order within one frame, so when several pairs match the last one's x
        // wins; e.g. with slots 1 and 4 both set, the box heads to x 139.
        if (SkillBox0)
        {
            if (SkillEffect0)
            {
                // Slot x positions run from -519 for slot 0 to 573 for slot 7, all at y -247.
                twSkillBox.to = new Vector3(-519, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();
                // Scale y grows from 0 to 1, so the box unfolds vertically.
                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();

            }
        }

        if (SkillBox1)
        {
            if (SkillEffect1)
            {
                twSkillBox.to = new Vector3(-376, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();

                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        if (SkillBox2)
        {
            if (SkillEffect2)
            {
                twSkillBox.to = new Vector3(-229, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();

                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        if (SkillBox3)
        {
            if (SkillEffect3)
            {
                twSkillBox.to = new Vector3(-85, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();

                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        if (SkillBox4)
        {
            if (SkillEffect4)
            {
                twSkillBox.to = new Vector3(139, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();

                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        if (SkillBox5)
        {
            if (SkillEffect5)
            {
                twSkillBox.to = new Vector3(284, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();
                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        if (SkillBox6)
        {
            if (SkillEffect6)
            {
                twSkillBox.to = new Vector3(431, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();
                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        if (SkillBox7)
        {
            if (SkillEffect7)
            {
                twSkillBox.to = new Vector3(573, -247, 0);
                twSkillBox.enabled = true;
                twSkillBox.ResetToBeginning();

                twSkillBoxScale.from = new Vector3(1, 0, 1);
                twSkillBoxScale.to = new Vector3(1, 1, 1);
                twSkillBoxScale.enabled = true;
                twSkillBoxScale.ResetToBeginning();
            }
        }

        // Runs whether or not any slot matched: after 2 seconds the box shrinks to zero on all
        // axes.
        yield return new WaitForSeconds(2);
        twSkillBoxScale.from = new Vector3(1, 1, 1);
        twSkillBoxScale.to = new Vector3(0, 0, 0);
        twSkillBoxScale.enabled = true;
        twSkillBoxScale.ResetToBeginning();

        yield return new WaitForSeconds(0.3f);
        // After the 0.3 second gap, the box moves to x -726, left of slot 0.
        twSkillBox.to = new Vector3(-726, -247, 0);
        twSkillBox.enabled = true;
        twSkillBox.ResetToBeginning();

    }
}
