/*
 * Plays a named animation, looping, on track 0 of the Spine SkeletonGraphic on the same object.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Fruit
{
    public class SpineCharacterController : MonoBehaviour
    {
        private SkeletonGraphic _skeletonGraphic;

        void Awake()
        {
            // The component is cached in Awake, so PlayAnimation cannot be used before this object
            // has awoken.
            _skeletonGraphic = GetComponent<SkeletonGraphic>();
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="animationName"></param>
        public void PlayAnimation(string animationName)
        {
            // 播放动画
            _skeletonGraphic.AnimationState.SetAnimation(0, animationName, true);
        }
    }
}
