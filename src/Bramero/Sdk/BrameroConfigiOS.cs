/*
 * iOS variant of BrameroConfig, listed first in the create menu.
 */
using UnityEngine;

namespace Bramero.Sdk
{
    [CreateAssetMenu(fileName = "BrameroConfigiOS", menuName = "Bramero/创建iOS配置文件", order = 0)]
    public class BrameroConfigiOS : BrameroConfig
    {
       
    }
}
