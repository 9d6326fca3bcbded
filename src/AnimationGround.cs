using UnityEngine;

namespace Welcome
{
    /// <summary>
    /// An animated ground: plays like Animation, and anim is the moving part that enemies sit on.
    /// </summary>
    public class AnimationGround : Animation
    {
        public Transform anim;
    }
}
