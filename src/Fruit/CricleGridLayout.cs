/*
 * Lays its children round a circle, one Angle apart clockwise from the top, each in the middle of
 * its sector (child i at (i + 0.5) * Angle) and turned to face outwards.
 */
using UnityEngine;

namespace Fruit
{
    public class CricleGridLayout : MonoBehaviour
    {
        public float Angle = 45f;
        public float Radius = 200f;

        void LateUpdate()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                float angle = (i + 0.5f) * Angle;
                float rad = angle * Mathf.Deg2Rad;
                Transform child = transform.GetChild(i);
                child.localPosition = new Vector3(Mathf.Sin(rad) * Radius, Mathf.Cos(rad) * Radius, 0);
                child.localEulerAngles = new Vector3(0, 0, -angle);
            }
        }
    }
}
