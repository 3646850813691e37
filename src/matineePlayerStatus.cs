/*
 * Shows a player status gauge by scrolling the vertical main-texture offset of a bead and a bead
 * line, where a value v is drawn as offset 1 - v. SetStart sets the gauge at once, while assigning
 * inputValue animates the offset toward the new target through UpdateValue, moving 0.01 per tick
 * with a 0.01 s wait between ticks. ChangeColor tints only the bead.
 */
using UnityEngine;
using System.Collections;

public class matineePlayerStatus : MonoBehaviour 
{
	[SerializeField]
	private GameObject 	        _bead;
    [SerializeField]
    private GameObject          _beadLine;

    /// <summary>
    /// Last target value; the drawn offset is 1 minus this value.
    /// </summary>
    private         float       _inputValue;
    /// <summary>
    /// Offset currently shown; UpdateValue moves it toward 1 - _inputValue and keeps it within
    /// 0..1.
    /// </summary>
    private         float       _nowValue = 1.0f;
    /// <summary>
    /// Step added or removed per tick; with a 0.01 s wait, moving the offset from 0.2 to 0.5 takes
    /// about 30 ticks.
    /// </summary>
    private         float       _transValue = 0.01f;
    private         float       _accountTime = 0.01f;
    /// <summary>
    /// Handle to the running UpdateValue, so that a new value can stop it first.
    /// </summary>
    private         Coroutine   _updateRoutine;

    [HideInInspector]
    public          Color       _glayColor = new Color(0.2f, 0.2f, 0.2f, 0.59f);
    [HideInInspector]
    public          Color       _originalColor = new Color(1.0f, 1.0f, 1.0f, 0.59f);

    /// <summary>
    /// Leaves at once unless the layout type is Max; otherwise it polls every 0.25 s until the
    /// process reports that data is ready, then logs.
    /// </summary>
    IEnumerator Start()
    {           
        if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Max) // eLayOutInst has no popup layout
            yield break;        

        while(!sslProcess.I.isDataReadyEnable)
        {
            yield return new WaitForSeconds (0.25f);
        }

        Debug.LogError ("----------------------------------------------------------------- Now, Look....!!");
    }

    public float inputValue
    {
        get { return _inputValue; }
        set
        {
            // Only a changed value starts an UpdateValue coroutine; a new change while one is
            // running replaces it.
            if (_inputValue == value)   // Not Update
                return;

            _inputValue = value;

            if (_updateRoutine != null)
                StopCoroutine(_updateRoutine);
            _updateRoutine = StartCoroutine(UpdateValue());
        }
    }

    public void SetStart(float currValue, Color startColor)
    {
        SetStart(currValue);
        ChangeColor(startColor);
    }

    public void SetStart(float currValue)
    {
        // Sets the field directly instead of going through inputValue, so no animation starts and
        // a later assignment of the same value is ignored; currValue 0.25, for example, draws
        // offset 0.75 at once.
        _inputValue = currValue;
        float changeValue = 1.0f - _inputValue;
        _nowValue = changeValue;

        // Both renderers get the same offset, so the bead and the line stay aligned.
        Renderer beadRenderer = _bead.GetComponent(typeof(Renderer)) as Renderer;
        if (beadRenderer != null)
        {
            beadRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, _nowValue));
        }

        Renderer beadLineRenderer = _beadLine.GetComponent(typeof(Renderer)) as Renderer;
        if (beadLineRenderer != null)
        {
            beadLineRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, _nowValue));
        }
    }

    public void ChangeColor(Color targetColor)
    {
        Renderer beadRenderer = _bead.GetComponent(typeof(Renderer)) as Renderer;
        if (beadRenderer != null)
        {
            // Only the bead's _TintColor changes; the line keeps its colour.
            beadRenderer.material.SetColor("_TintColor", targetColor);
        }
    }

	private void Awake()
    {
		if (_bead == null && _beadLine == null)
        {
            Debug.LogError("matineePlayerStatus in not Valid");
		}
	}

    public IEnumerator UpdateValue()
    {
        // Target offset; inputValue 0.3, for example, gives 0.7.
        float changeValue = 1.0f - _inputValue;

        // Rising phase, which runs only when the shown offset is at or below the target: from 0.5
        // toward 0.7 it draws 0.5, 0.51 and so on, and stops once the value passes 0.7.
        while (_nowValue <= changeValue)
        {
            {
                Renderer renderer = _bead.GetComponent(typeof(Renderer)) as Renderer;
                if (renderer != null)
                {
                    renderer.material.SetTextureOffset("_MainTex", new Vector2(0, _nowValue));
                }
            }
            {
                Renderer renderer = _beadLine.GetComponent(typeof(Renderer)) as Renderer;
                if (renderer != null)
                {
                    renderer.material.SetTextureOffset("_MainTex", new Vector2(0, _nowValue));
                }
            }
            yield return new WaitForSeconds(_accountTime);
            _nowValue += _transValue;

            // Clamping ends the phase early, so the offset never leaves 0..1.
            if (_nowValue > 1.0f)
            {
                _nowValue = 1.0f;
                break;
            }
            else if (_nowValue < 0.0f)
            {
                _nowValue = 0.0f;
                break;
            }
        }

        // Falling phase, which runs from a higher start or after the rising phase overshoots, and
        // steps down until the value drops below the target.
        while (_nowValue >= changeValue)
        {
            {
                Renderer renderer = _bead.GetComponent(typeof(Renderer)) as Renderer;
                if (renderer != null)
                {
                    renderer.material.SetTextureOffset("_MainTex", new Vector2(0, _nowValue));
                }
            }
            {
                Renderer renderer = _beadLine.GetComponent(typeof(Renderer)) as Renderer;
                if (renderer != null)
                {
                    renderer.material.SetTextureOffset("_MainTex", new Vector2(0, _nowValue));
                }
            }
            yield return new WaitForSeconds(_accountTime);
            _nowValue -= _transValue;

            if (_nowValue > 1.0f)
            {
                _nowValue = 1.0f;
                break;
            }
            else if (_nowValue < 0.0f)
            {
                _nowValue = 0.0f;
                break;
            }
        }
    }
}
