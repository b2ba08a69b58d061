/*
 * Draws one day cell of the sign-in page from the day number, whether it is claimed, and whether
 * it is claimable now. UISignIn calls Init on each of its seven cells on every redraw.
 */
using Game.Cfg;
using Singleton;
using TMPro;
using UnityEngine;

namespace Fruit
{
    public class SignInItem : MonoBehaviour
    {
        // 当前是第几天签到
        private int _curDay;

        // 天数文本
        public TMP_Text TxtDay;

        // 状态文本
        public TMP_Text TxtState;

        // 已签到图标
        public GameObject HasSignInGo;

        // 可签到图标
        public GameObject CanSignInGo;

        // 不可签到图标
        public GameObject CanNotSignInGo;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="curDay">当前是第几天签到</param>
        /// <param name="hasSignIn">是否已经签到</param>
        /// <param name="canSignIn">是否可签到</param>
        public void Init(int curDay, bool hasSignIn, bool canSignIn)
        {
            _curDay = curDay;

            // 已签到图标显示
            if (HasSignInGo)
            {
                HasSignInGo.SetActive(hasSignIn);
            }

            // 可签到图标显示
            if (CanSignInGo)
            {
                CanSignInGo.SetActive(canSignIn);
            }

            // 不可签到图标显示
            if (CanNotSignInGo)
            {
                // The not-claimable icon shows only when neither of the other two states applies.
                CanNotSignInGo.SetActive(!canSignIn && !hasSignIn);
            }

            // 文本显示
            TxtDay.text = _curDay.ToString();
            if (TxtState)
            {
                // Claimable is checked first, so its text wins when both flags are true. The state
                // text is optional and skipped when unassigned, while TxtDay is always written.
                if (canSignIn)
                {
                    TxtState.text = "获取进度";
                }
                else if (hasSignIn)
                {
                    TxtState.text = "已获取";
                }
                else
                {
                    TxtState.text = "未获取";
                }
            }
        }
    }
}
