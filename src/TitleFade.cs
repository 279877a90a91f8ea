/*
 * Keeps the title screen still for StillDuration seconds, raises FadeMask's alpha from 0 to 1 over
 * FadeDuration seconds, then requests NextLevel.
 */
using UnityEngine;

public class TitleFade : MonoBehaviour 
{
    public CanvasGroup FadeMask;
    public float StillDuration = 0.5f;
    public float FadeDuration = 1.0f;
    public string NextLevel = "TestScene";

    private float _currentFadeTime;
    private bool _loadStarted;
    private string _text;
    private string _ellipses;

    protected void Start()
    {
        _currentFadeTime = 0.0f;
        _loadStarted = false;
    }
    
    protected void Update()
    {
        _currentFadeTime += Time.deltaTime;

        if (FadeMask != null)
        {
            if (FadeDuration > 0)
            {
                // With the defaults 0.5 and 1.0, alpha is 0 until t=0.5, 0.5 at t=1.0 and 1 from
                // t=1.5 on; the clamp keeps earlier and later times in range.
                FadeMask.alpha = 1 - Mathf.Clamp((FadeDuration - (_currentFadeTime - StillDuration)) / FadeDuration, 0, 1);
            }
            else
            {
                FadeMask.alpha = 0;
            }
        }

        // _loadStarted makes this fire only once, even though later frames still pass the time
        // test.
        if (_currentFadeTime > FadeDuration + StillDuration && !_loadStarted)
        {
            _loadStarted = true;
            this.LoadLevel(NextLevel);
        }
    }
}
