/*
 * Animates one holy-skill slot. RunAttackMode shrinks the slot to half size over 0.3 s, fades it
 * out over 0.2 s, waits one more second and then plays the "Fire" iTween event on the given path
 * object. Resotre undoes the scale, the fade and the attack display.
 */
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL.Battle;
using UnityEngine;

public class ctrlSocialRaidHolySkillItem : sslControlUnit {
    public UISprite inputIcon;
    public UISprite holyBG;

    public GameObject holySlot;

    public GameObject holyAttack;

    public string holyIconName
    {
        get{
            return inputIcon.spriteName;
        } 
        set {
            inputIcon.spriteName = value;
            // Resizes the sprite to the pixel size of the new icon.
            inputIcon.MakePixelPerfect();
        }
    }

    public void Resotre()
    {
        holySlot.transform.localScale = new Vector3(1, 1, 1);
        holySlot.GetComponent<UIPanel>().alpha = 1;
        holyAttack.SetActive(false);
    }

    public IEnumerator RunAttackMode(GameObject path)
    {
        bool isComplete = false;
        holyAttack.SetActive(true);
        TweenScale.Begin(holySlot.gameObject, 0.3f, new Vector3(0.5f, 0.5f, 1)).AddOnFinished(new EventDelegate.Callback(() =>{
            TweenAlpha.Begin(holySlot.gameObject, 0.2f, 0).AddOnFinished(new EventDelegate.Callback(() =>
            {
                isComplete = true;
            }));
        }));

        // isComplete is set only by the fade's finish callback, which the scale tween starts, so
        // this wait ends after both tweens.
        while (!isComplete)
            yield return null;

        yield return new WaitForSeconds(1.0f);
        iTweenEvent.GetEvent(path, "Fire").Play();                    
    }
}
