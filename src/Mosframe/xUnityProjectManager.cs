namespace Mosframe
{
    /// <summary> The project's root component: the client's version. </summary>
    public class xUnityProjectManager : xMonoBehaviour
    {
        public string ClientVersion = "1.0.0";

        protected override void Awake()
        {
            base.Awake();
        }
    }
}
