using UnityEngine;

namespace Movie.MyUtils
{
    public class BezierUtils
    {
        //计算公式： B(t) = P0 * (1-t)^2 + 2 * P1 * t * (1-t) + P2 * t^2   t ∈ [0,1]
        private static Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            var u = 1 - t;
            var tt = t * t;
            return (u * u * p0) + (2 * u * t * p1) + (tt * p2);
        }

        //获取贝塞尔曲线上的点
        /// <param name="startPoint">起始点</param>
        /// <param name="controlPoint">控制点</param>
        /// <param name="endPoint">结束点</param>
        /// <param name="segmentNum">段数</param>
        public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum)
        {
            Vector3[] path = new Vector3[segmentNum];
            for (int i = 1; i <= segmentNum; i++)
            {
                path[i - 1] = CalculateQuadraticBezierPoint(i / (float)segmentNum, startPoint, controlPoint, endPoint);
            }
            return path;
        }
    }
}
