/*
 * Animates a boss through legacy clips named "Ani_R_" + bossNameNum + "_<action>", and most
 * actions queue the idle clip behind. Attack and skill actions spawn an effect prefab under pos
 * that is destroyed after 2.5 s. Spawn and damage start a tint fade on changeColorObject.
 * ActionActive maps the action enum to these methods, and Update keeps replaying idle while the
 * boss's matineeBool flag is set.
 */
using UnityEngine;
using System.Collections;

public class matineeRaidBoss_garage : MonoBehaviour
{
    public GameObject boss;

    public GameObject attack;
    public GameObject skill1;
    public GameObject skill2;
    public GameObject skill3;
    public GameObject skill4;
    public GameObject skill5;
    public GameObject skill6;

    public matineeAnimEye_garage scAnimEye;

    public GameObject[] changeColorObject;

    public string bossNameNum;

    public GameObject pos;

    private Animation AnimInstBoss;

    private matineeBool animBool;

    private GameObject instAttack;
    private GameObject instSkill1;
    private GameObject instSkill2;
    private GameObject instSkill3;
    private GameObject instSkill4;
    private GameObject instSkill5;
    private GameObject instSkill6;
    private GameObject instDamage;

    /// <summary>
    /// new action() gives the enum's zero value, SpwanBoss.
    /// </summary>
    private action _action = new action( );

    public enum action
    {
        SpwanBoss,
        Idle,

        Attack,

        Skill1,
        Skill2,
        Skill3,
        Skill4,
        Skill5,
        Skill6,

        Damage
    }

    private float changeComplete;

    /// <summary>
    /// Speed 0.1 is added per accountTime 0.02 s wait, so a 0→1 fade takes at least 10 steps, about
    /// 0.2 s.
    /// </summary>
    private float destroyTime = 2.5f;
    private float Speed = 0.1f;
    private float accountTime = 0.02f;

    /// <summary>
    /// Index into changeColor that ChangeColor uses as the fade's start tint.
    /// </summary>
    private int selectColor = 1;

    /// <summary>
    /// 0 is the white end tint, 1 the red damage flash, and 2 a zero-alpha black used as the spawn
    /// start.
    /// </summary>
    private Color[] changeColor =
    {
        new Color( 1.0f , 1.0f , 1.0f , 1.0f ),
        new Color( 1.0f , 0.1f , 0.1f , 1.0f ),
        new Color( 0.0f , 0.0f , 0.0f , 0.0f )
    };

    void Awake()
    {
        // Only boss, attack, skill1 and skill2 are checked; without them AnimInstBoss and
        // animBool stay null and later calls throw.
        if ( boss != null && attack != null && skill1 != null && skill2 != null )
        {
            AnimInstBoss = boss.GetComponent<Animation>();
            // matineeBool is read from the same GameObject as the boss Animation.
            animBool = AnimInstBoss.GetComponent<matineeBool>();
        }

        // This runs whether or not the checks pass, so boss must be assigned. The boss stays
        // inactive until SpwanBoss or Idle runs.
        boss.SetActive( false );
    }

    void Update()
    {
        if ( animBool.changeAnim == true )
        {
            Idle();
        }
    }

    void ActionActive( action state )
    {
        _action = state;

        switch ( _action )
        {
            case action.SpwanBoss:
                SpwanBoss();
                break;

            case action.Idle:
                Idle();
                break;

            case action.Attack:
                Attack();
                break;

            case action.Skill1:
                Skill1();
                break;

            case action.Skill2:
                Skill2();
                break;

            case action.Skill3:
                Skill3();
                break;

            case action.Skill4:
                Skill4();
                break;

            case action.Skill5:
                Skill5();
                break;

            case action.Skill6:
                Skill6();
                break;

            case action.Damage:
                Damage();
                break;
        }
    }

    public void SpwanBoss()
    {
        boss.SetActive( true );

        // The spawn clip plays first, and idle is queued to start when it ends.
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Spawn" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        // The fade starts from zero-alpha black. changeComplete is not reset here, so it starts at
        // 0 only when no earlier fade has advanced it.
        selectColor = 2;

        StartCoroutine( "ChangeColor" );
    }

    public void Idle()
    {
        // Idle also activates the boss, so it can show the boss without the spawn clip.
        boss.SetActive( true );

        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Idle" );
    }

    public void Attack()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Attack" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( attack != null )
        {
            // Only the newest instance is kept in instAttack, and each instance is destroyed after
            // destroyTime either way.
            instAttack = NGUITools.AddChild( pos , attack );

            Destroy( instAttack , destroyTime );
        }
    }

    public void Skill1()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Skill1" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( skill1 != null )
        {
            instSkill1 = NGUITools.AddChild( pos , skill1 );

            Destroy( instSkill1 , destroyTime );
        }
    }

    public void Skill2()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Skill2" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( skill2 != null )
        {
            instSkill2 = NGUITools.AddChild( pos , skill2 );

            Destroy( instSkill2 , destroyTime );
        }
    }

    public void Skill3()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Skill3" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( skill3 != null )
        {
            instSkill3 = NGUITools.AddChild( pos , skill3 );

            Destroy( instSkill3 , destroyTime );
        }
    }

    public void Skill4()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Skill4" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( skill4 != null )
        {
            instSkill4 = NGUITools.AddChild( pos , skill4 );

            Destroy( instSkill4 , destroyTime );
        }
    }

    public void Skill5()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Skill5" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( skill5 != null )
        {
            instSkill5 = NGUITools.AddChild( pos , skill5 );

            Destroy( instSkill5 , destroyTime );
        }
    }

    public void Skill6()
    {
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Skill6" );
        AnimInstBoss.PlayQueued( "Ani_R_" + bossNameNum + "_Idle" );

        if ( skill6 != null )
        {
            instSkill6 = NGUITools.AddChild( pos , skill6 );

            Destroy( instSkill6 , destroyTime );
        }
    }

    public void Damage()
    {
        // Stopping the clip first makes Play start the damage animation from its beginning even if
        // it is already playing.
        AnimInstBoss.Stop( "Ani_R_" + bossNameNum + "_Damage" );
        AnimInstBoss.Play( "Ani_R_" + bossNameNum + "_Damage" );

        scAnimEye.EyeClose();

        for ( int i = 0; i < changeColorObject.Length; i++ )
        {
            Renderer renderer = changeColorObject[i].GetComponent<Renderer>();

            if ( renderer != null )
            {
                // Red is applied at once and progress reset to 0, so ChangeColor fades from red
                // back to white.
                renderer.material.SetColor( "_Color" , changeColor[1] );
            }

            changeComplete = 0.0f;
        }

        selectColor = 1;

        StartCoroutine( "ChangeColor" );
    }

    public IEnumerator ChangeColor()
    {
        // Runs until progress passes 1.1, and Color.Lerp clamps t, so passes beyond 1 keep white.
        // Each StartCoroutine call adds another loop that advances the same changeComplete.
        while ( changeComplete <= 1.1 )
        {
            for ( int i = 0; i < changeColorObject.Length; i++ )
            {
                Renderer renderer = changeColorObject[i].GetComponent<Renderer>();

                if ( renderer != null )
                {
                    renderer.material.SetColor( "_Color" , Color.Lerp( changeColor[selectColor] , changeColor[0] , changeComplete ) );
                }
            }

            yield return new WaitForSeconds( accountTime );
            changeComplete += Speed;
        }
    }
}
