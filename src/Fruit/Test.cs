/*
 * Logs 123 at normal, warning and error level once on Start.
 */
using UnityEngine;

namespace Fruit
{
    public class Test : MonoBehaviour
    {
        void Start()
        {
            Debug.Log(123);
            Debug.LogWarning(123);
            Debug.LogError(123);
        }
    }
}
