/*
 * Flip-book animation that swaps textures on a child UITexture. Start shows the first frame, and
 * Action starts looping through Sprites. MsgClickSprite interrupts the loop to play eventSprites a
 * set number of times, then falls back to Sprites. Update only advances frames after Action has
 * set isActive.
 */
using UnityEngine;
using System.Collections;

public class ctrlSpriteAnim : sslControlUnit 
{
    public float SpriteSpeed = 0.0f;    
    public Texture2D[] Sprites = null;    

    UITexture current = null;

    float delay = 0.0f;
    bool isActive = false;
    float delayAcc = 0.0f;
    int index = 0;

    bool isEvent = false;
    public int SpriteEventLoop = 1;
    private int loopEvent = 1;
    public Texture2D[] eventSprites = null;    

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        current = gameObject.GetComponentInChildren<UITexture>();
        if (current == null || Sprites.Length == 0)
            yield break;

        index = 0;
        current.mainTexture = Sprites[index];
        // SpriteSpeed is the length of one full pass: 1.0 over 4 sprites gives 0.25 s per frame.
        delay = SpriteSpeed / (float)Sprites.Length;
        delayAcc = 0.0f;
    }

    public void Action()
    {
        index = 0;
        delay = SpriteSpeed / (float)Sprites.Length;
        delayAcc = 0.0f;
        isActive = true;
    }	
	// Update is called once per frame
	void Update () 
    {
        if (isActive == false)
            return;

        delayAcc += Time.deltaTime;
        // delayAcc is reset to zero rather than reduced by delay, so leftover time is dropped and
        // each frame lasts at least delay.
        if (delayAcc > delay)
        {
            index++;            
            
            if (isEvent == true)
            {
                if (index >= eventSprites.Length)
                {
                    // Each completed pass of eventSprites uses up one loop. A SpriteEventLoop of 0
                    // or less never reaches zero here, so the event sequence repeats without end.
                    loopEvent--;
                    if (loopEvent == 0)
                    {
                        isEvent = false;
                        index = 0;                        
                        current.mainTexture = Sprites[index];
                        delay = SpriteSpeed / (float)Sprites.Length;
                    }
                    else
                    {
                        index = 0;
                        current.mainTexture = eventSprites[index];
                    }
                }
                else
                {
                    current.mainTexture = eventSprites[index];
                }
            }
            else
            {
                if (index >= Sprites.Length)
                {
                    index = 0;
                }
                current.mainTexture = Sprites[index];
            }
            delayAcc = 0.0f;
        }
	}

    public void MsgClickSprite()
    {
        if (eventSprites.Length == 0)
            return;

        isEvent = true;
        loopEvent = SpriteEventLoop;
        index = 0;
        current.mainTexture = eventSprites[index];
        delay = SpriteSpeed / (float)eventSprites.Length;
        delayAcc = 0.0f;
    }
}
