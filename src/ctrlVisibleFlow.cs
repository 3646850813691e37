/*
 * Reveals objects one after another. Each flowObject appears once the time summed in Update passes
 * its paired flowDelay, and checking stops after the longest delay.
 */
using UnityEngine;

public class ctrlVisibleFlow : sslControlUnit 
{
    public GameObject[] flowObject = null;
    public float[] flowDelay = null;
    private bool isValid = false;

    float delayAcc = 0.0f;
    float delayMax = 0.0f;


    protected override void Awake()
    {
        base.Awake();

        if (flowObject.Length == flowDelay.Length && flowObject.Length > 0)
        {
            isValid = true;
            delayAcc = 0.0f;
            for (int i = 0; i < flowObject.Length; i++)
            {
                // Zero-delay objects show at once; the rest stay hidden until Update reaches their
                // delay.
                if (flowDelay[i] == 0.0f)
                {
                    flowObject[i].gameObject.SetActive(true);
                }
                else
                {
                    flowObject[i].gameObject.SetActive(false);
                }

                if (delayMax < flowDelay[i])
                {
                    delayMax = flowDelay[i];
                }
            }            
        }
    }

    void Update()
    {
        if (isValid == false)
        {
            return;
        }

        delayAcc += Time.deltaTime;
        for (int i = 0; i < flowObject.Length; i++)
        {            
            // Example: with delays {0, 0.5, 1.0}, the second object appears on the first frame
            // past 0.5 s and the third past 1.0 s. Nothing is hidden again.
            if (delayAcc > flowDelay[i])
            {
                flowObject[i].gameObject.SetActive(true);
            }
        }

        if (delayAcc > delayMax)
        {
            isValid = false;
        }
    }
}
