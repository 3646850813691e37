/*
 * Switches on each light's TweenColor in order after Start, 0.05 s apart, so the lights come up
 * one after another.
 */
using UnityEngine;
using System.Collections;

public class matineeLight : MonoBehaviour 
{
    public GameObject[] light;

    /// <summary>
    /// This cache has a fixed size, so light may hold at most 22 entries.
    /// </summary>
    private TweenColor[] twcLight = new TweenColor[22];

	// Use this for initialization
	void Awake () 
    {
        for (int n = 0; n < light.Length; n++)
        {
            twcLight[n] = light[n].GetComponent<TweenColor>();
        }
	}	

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(TuneOn(0.05f));
	}
	

    private IEnumerator TuneOn(float waitTime)
    {

		for (int LightNum = 0; LightNum < light.Length; LightNum++)
        {
            twcLight[LightNum].enabled = true;
            // Light n is enabled n × 0.05 s after the coroutine starts, so the 22nd light starts
            // about 1.05 s in.
            yield return new WaitForSeconds(waitTime);
            
        }
    }

}
