/*
 * Awake hides the effect, logo and touch button. VersionActive shows the effect and logo and
 * replays the logo's scale tween from 2 down to 0.74. TouchBtnActive sets the button's visibility.
 */
using UnityEngine;

public class ctrlMatineeVersionRR : MonoBehaviour
{
    public GameObject logo;
    public GameObject effect;
    public GameObject touchBtn;

    private Vector3 strLogo = new Vector3( 2.0f , 2.0f , 1.0f );
	private Vector3 endLogo = new Vector3( 0.74f , 0.74f , 0.74f );

    private TweenScale twsLogo;

    void Awake()
    {
        // Hiding and tween caching happen only when all three objects are assigned.
        if ( effect != null && logo != null && touchBtn != null )
        {
            twsLogo = logo.GetComponent<TweenScale>();

            effect.SetActive( false );
            touchBtn.SetActive( false );

            logo.SetActive( false );
        }
    }
    
    public void OnDestroy()
    {
        logo = null;
        effect = null;
        touchBtn = null;
    }

    public void VersionActive()
    {
        effect.SetActive( true );

        logo.SetActive( true );
        twsLogo = logo.GetComponent<TweenScale>();
        twsLogo.from = strLogo;
        twsLogo.to = endLogo;
        twsLogo.enabled = true;
        // Setting from/to and then calling ResetToBeginning restarts the tween at scale 2 on every
        // call.
        twsLogo.ResetToBeginning();
    }

    public void TouchBtnActive( bool active )
    {
        touchBtn.SetActive( active );
    }

}
