using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// A view component that is shown or hidden through Visible: the view's object stays active
    /// (its Update and static instance live on) and its children, the view's widgets, are shown or
    /// hidden.
    /// </summary>
    public class xUIView : xMonoBehaviour
    {
        [SerializeField] bool visible;

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                foreach (Transform child in transform) child.gameObject.SetActive(value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Visible = visible;
        }
    }
}
