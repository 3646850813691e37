namespace Mosframe
{
    /// <summary> A view component that is shown or hidden through Visible. </summary>
    public class xUIView : xMonoBehaviour
    {
        public bool Visible;

        protected override void Awake()
        {
            base.Awake();
        }
    }
}
