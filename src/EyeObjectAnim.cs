/*
 * Drives a TileAnim blink cycle: 21 frames per second for 0.4 s, then index set to 1 and one frame
 * every 4 s, then the cycle restarts.
 */
using UnityEngine;
using System.Collections;

public class EyeObjectAnim : MonoBehaviour
{
    public TileAnim scEye;

    void Start ()
    {
        StartCoroutine( "EyeAni" );
    }

    IEnumerator EyeAni()
    {
        scEye.framesPerSecond = 21.0f;

        yield return new WaitForSeconds( 0.4f );

        scEye.index = 1;

        scEye.framesPerSecond = 0.25f;

        yield return new WaitForSeconds( 4.0f );

        StartCoroutine( "EyeAni" );
    }

    void OnEnable()
    {
        StartCoroutine( "EyeAni" );
    }
}
