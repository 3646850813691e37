/*
 * Animates a sprite sheet of columns × rows frames. The material's _MainTex is scaled to one cell,
 * and a coroutine steps its offset at framesPerSecond. The speed is read again before every wait,
 * so callers such as EyeObjectAnim can change it while it runs.
 */
using UnityEngine;
using System.Collections;

public class TileAnim : MonoBehaviour
{
    public int index;
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 10.0f;

    void OnEnable()
    {
        Renderer renderer = GetComponent<Renderer>();

        if ( renderer != null )
        {
            // Cloning the shared material on each enable keeps these tiling changes off other
            // renderers that used the same material.
            renderer.sharedMaterial = new Material( renderer.sharedMaterial );
        }

        StartCoroutine( updateTiling() );

        Vector2 size = new Vector2( 1.0f / columns , 1.0f / rows );

        if ( renderer != null )
        {
            renderer.sharedMaterial.SetTextureScale( "_MainTex" , size );
        }
    }

    private IEnumerator updateTiling()
    {
        while ( true )
        {
            // The index advances before drawing, so the first frame shown is index + 1, wrapping
            // to 0 at rows × columns.
            index++;

            if ( index >= rows * columns )
            {
                index = 0;
            }

            // x is the column's fraction and y is the row over rows. With 2×2 cells, index 3 gives
            // (1.5 − 1, 1/2) = (0.5, 0.5).
            Vector2 offset = new Vector2( (float)index / columns - ( index / columns ) , (float)( index / columns ) / rows );

            Renderer renderer = GetComponent<Renderer>();

            if ( renderer != null )
            {
                renderer.sharedMaterial.SetTextureOffset( "_MainTex" , offset );
            }

            yield return new WaitForSeconds( 1.0f / framesPerSecond );
        }
    }
}
