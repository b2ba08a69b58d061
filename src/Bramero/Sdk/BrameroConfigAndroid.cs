/*
 * Android variant of BrameroConfig, created from the Assets create menu.
 */
using UnityEngine;

namespace Bramero.Sdk
{
    [CreateAssetMenu(fileName = "BrameroConfigAndroid", menuName = "Bramero/创建Android配置文件", order = 1)]
    public class BrameroConfigAndroid : BrameroConfig
    {
    }
}
