using UnityEngine.UI;
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    // Attach this to a GUIText to make a frames/second indicator.
    //
    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.
    //
    // It is also fairly accurate at very low FPS counts (<10).
    // We do this not by simply counting frames per interval, but
    // by accumulating FPS for each frame. This way we end up with
    // correct overall FPS even if the interval renders something like
    // 5.5 frames.
    public class FpsManager : MonoBehaviour
    {
        /// <summary>
        /// Interval in seconds over which the per-frame FPS values are averaged.
        /// </summary>
        public float UpdateInterval = 0.5f;
        public int TargetFrameRate = 60;
        [xReadOnly] public float fps;


        private float accum;
        private int frames;
        private float timeleft;

        public Text FpsText;
        public int VSyncCount;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            if (FpsText != null)
            {
                // In RELEASE log level the label is hidden and never updated.
                if (xDebug.LogLevel == xDebug.eLogLevel.RELEASE)
                {
                    FpsText.gameObject.SetActive(false);
                }
                else
                {
                    FpsText.text = string.Empty;
                }
            }
            timeleft = UpdateInterval;
        }

        // Update is called once per frame
        void Update()
        {
            timeleft -= Time.deltaTime;
            // Per-frame FPS scaled by timeScale, e.g. timeScale 1 and deltaTime 0.02 gives 50. If
            // timeScale is 0, deltaTime is 0 too: a paused frame adds 0/0 (NaN), and the interval,
            // which only runs on with deltaTime, shows NaN once time runs again.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
			
            // 인터벌 시간만큼 갱신해준다.
            if (timeleft <= 0.0)
            {
                // 현재 fps 정산한다
                fps = (accum / frames);

                // 만약 릴리즈모드가 아닐경우 표시한다.
                if (xDebug.LogLevel != xDebug.eLogLevel.RELEASE)
                {
                    if (FpsText != null)
                    {
                        FpsText.text = string.Format("{0:F2}", fps);
                    }
                }

                // 초기화
                timeleft = UpdateInterval;
                // The accumulated values are reset so each displayed value covers only one
                // interval.
                accum = 0.0f;
                frames = 0;
            }
        }
    }
}
