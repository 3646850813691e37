/*
 * Plays a win or lose result scene chosen by result. ResultActive, which must run as a coroutine,
 * shows the matching text and effect, tints the monster and spawns a timed effect prefab under
 * pos. It also restarts tweens that drop the monster in and spin-scale the text. Only the lose
 * branch waits, hiding LoseText after changeObject seconds.
 */
using UnityEngine;
using System.Collections;

public class matineeDailyDungeonResult_garage : MonoBehaviour
{
    public GameObject WinText;
    public GameObject LoseText;
    public GameObject[] effect;
    public GameObject MonsterImage;
    public GameObject effectWin;
    public GameObject effectLose;
    public GameObject effectLoseTextAnim;
    public GameObject pos;

    public bool result;

    private TweenPosition twpMonsterImage;

    private TweenScale twsWinText;
    private TweenScale twsLoseText;
    private TweenRotation twrWinText;
    private TweenRotation twrLoseText;

    private GameObject instEffectWin;
    private GameObject instEffectLose;

    /// <summary>
    /// The monster slides from y = 730 down to 0, keeping z at −3.
    /// </summary>
    private Vector3 strMonsterImage = new Vector3( 0.0f, 730.0f, -3.0f );
    private Vector3 endMonsterImage = new Vector3( 0.0f, 0.0f, -3.0f );

    /// <summary>
    /// The text shrinks from scale 6 to 1 while rotating about z from 260° to 14°.
    /// </summary>
    private Vector3 strTextS = new Vector3( 6.0f, 6.0f, 6.0f );
    private Vector3 endTextS = new Vector3( 1.0f, 1.0f, 1.0f );

    private Vector3 strTextR = new Vector3( 0.0f, 0.0f, 260.0f );
    private Vector3 endTextR = new Vector3( 0.0f, 0.0f, 14.0f );

    /// <summary>
    /// Index 0 is the win tint (half gray) and index 1 the lose tint (white). destroyTime below
    /// uses the same win/lose indexing, 1.2 s and 2.5 s.
    /// </summary>
    private Color[] monsterColor =
    {
        new Color( 0.5f, 0.5f, 0.5f, 1.0f ),
        new Color( 1.0f, 1.0f, 1.0f, 1.0f )
    };

    private float[] destroyTime =
    {
        1.2f,
        2.5f
    };

    private float changeObject = 0.6f;

    void Awake()
    {
        // Tweens are cached only when all three objects are assigned. The SetActive calls below
        // always run, so those objects and at least two effect entries are required.
        if ( MonsterImage != null && WinText != null && LoseText != null )
        {
            twpMonsterImage = MonsterImage.GetComponent<TweenPosition>();

            twsWinText = WinText.GetComponent<TweenScale>();
            twrWinText = WinText.GetComponent<TweenRotation>();

            twsLoseText = LoseText.GetComponent<TweenScale>();
            twrLoseText = LoseText.GetComponent<TweenRotation>();
        }

        WinText.SetActive( false );
        LoseText.SetActive( false );
        effect[0].SetActive( false );
        effect[1].SetActive( false );
    }

    public IEnumerator ResultActive()
    {
        // The win branch never yields, so the coroutine finishes in the frame it starts.
        if ( result )
        {
            WinText.SetActive( true );
            effect[0].SetActive( true );

            Renderer renderer = MonsterImage.GetComponent<Renderer>();

            if ( renderer != null )
            {
                renderer.material.SetColor( "_Color" , monsterColor[0] );
            }

            if ( effectWin != null )
            {
                instEffectWin = NGUITools.AddChild( pos , effectWin );
                Destroy( instEffectWin , destroyTime[0] );
            }

            twpMonsterImage.from = strMonsterImage;
            twpMonsterImage.to = endMonsterImage;
            twpMonsterImage.enabled = true;
            // Calling ResetToBeginning after setting from/to replays the tween from its start even
            // if it has run before.
            twpMonsterImage.ResetToBeginning( );

            twsWinText.from = strTextS;
            twsWinText.to = endTextS;
            twsWinText.enabled = true;
            twsWinText.ResetToBeginning( );

            twrWinText.from = strTextR;
            twrWinText.to = endTextR;
            twrWinText.enabled = true;
            twrWinText.ResetToBeginning( );
        }

        if ( !result )
        {
            LoseText.SetActive( true );
            effect[1].SetActive( true );

            Renderer renderer = MonsterImage.GetComponent<Renderer>();

            if ( renderer != null )
            {
                renderer.material.SetColor( "_Color" , monsterColor[1] );
            }

            if ( effectLose != null )
            {
                instEffectLose = NGUITools.AddChild( pos , effectLose );
                Destroy( instEffectLose , destroyTime[1] );
            }

            twpMonsterImage.from = strMonsterImage;
            twpMonsterImage.to = endMonsterImage;
            twpMonsterImage.enabled = true;
            twpMonsterImage.ResetToBeginning( );

            twsLoseText.from = strTextS;
            twsLoseText.to = endTextS;
            twsLoseText.enabled = true;
            twsLoseText.ResetToBeginning( );

            twrLoseText.from = strTextR;
            twrLoseText.to = endTextR;
            twrLoseText.enabled = true;
            twrLoseText.ResetToBeginning( );

            // LoseText is hidden changeObject (0.6 s) after it first appears.
            yield return new WaitForSeconds( changeObject );

            LoseText.SetActive( false );

            if ( effectLoseTextAnim != null )
            {
            }
        }
    }
}
