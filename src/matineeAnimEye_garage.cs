/*
 * Cycles an eye through four texture-offset frames, waits holdTime and repeats. EyeClose shows the
 * (0,0) tile, and matineeRaidBoss_garage calls it when the boss takes damage.
 */
using UnityEngine;
using System.Collections;

public class matineeAnimEye_garage : MonoBehaviour
{
    public GameObject eye;

    public float frameTime = 0.07f;
    public float holdTime = 2.0f;

    private Vector2[] tileOffset =
    {
        new Vector2( 0.5f , 0.5f ),
        new Vector2( 0.0f , 0.0f ),
        new Vector2( 0.5f , 0.0f ),
        new Vector2( 0.0f , 0.5f )
    };

    /// <summary>
    /// Before the loop begins, the eye starts on the (0, 0.5) tile.
    /// </summary>
    void Awake()
    {
        if ( eye != null )
        {
            Renderer renderer = eye.GetComponent<Renderer>();

            if ( renderer != null )
            {
                renderer.material.SetTextureOffset( "_MainTex" , tileOffset[3] );
            }
        }
    }

    void Start()
    {
        StartCoroutine( "EyeIdle" );
    }

    public IEnumerator EyeIdle()
    {
        for ( int i = 0; i < 4; i++ )
        {
            Renderer renderer = eye.GetComponent<Renderer>();

            if ( renderer != null )
            {
                renderer.material.SetTextureOffset( "_MainTex" , tileOffset[i] );
            }

            yield return new WaitForSeconds( frameTime );
        }

        yield return new WaitForSeconds( holdTime );

        // The restart is by string name, so StopCoroutine("EyeIdle") ends the loop. Otherwise it
        // never finishes.
        StartCoroutine( "EyeIdle" );
    }

    public void EyeClose()
    {
        // The idle coroutine is not stopped, so the closed tile lasts only until its next frame
        // step.
        Renderer renderer = eye.GetComponent<Renderer>();

        if ( renderer != null )
        {
            renderer.material.SetTextureOffset( "_MainTex" , tileOffset[1] );
        }
    }
}
