/*
 * Flies a burst of sprites (SpriteName from the main atlas) from a start point to a target along
 * random Bezier curves (Movie.MyUtils.BezierUtils), moved each frame, then removes them. The whole
 * burst ends within TotalTime. Points given to SetPos are world positions, or local ones of this
 * object when isWorld is false; TargetRect, when set, is the target instead of the end point.
 */
using System.Collections.Generic;
using Movie.MyUtils;
using FennoLix;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Fruit
{
    public class UIParticleMove : MonoBehaviour
    {
        public string SpriteName = Game.Fruits.DateMessage.Red;
        public RectTransform TargetRect;
        public float TotalTime = 1f;
        public float SpriteSize = 60f;

        private const int Segments = 20;
        private Vector3 _start, _end;
        private bool _isWorld;

        private class Flight
        {
            public GameObject go;
            public Vector3[] path;
            public float delay, time;
        }

        private readonly List<Flight> _flights = new List<Flight>();

        public void SetPos(Vector3 start, Vector3 end, bool isWorld = false)
        {
            _start = start;
            _end = end;
            _isWorld = isWorld;
        }

        public void BoombToCollectCurrency(int count)
        {
            Vector3 start = _isWorld ? _start : transform.TransformPoint(_start);
            Vector3 end = TargetRect != null ? TargetRect.position : _isWorld ? _end : transform.TransformPoint(_end);
            string spriteName = SpriteName;
            Peach.LoadAsync<SpriteAtlas>(Consts.MAIN_ATLAS_PATH, atlas =>
            {
                Sprite sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
                for (int i = 0; i < count; i++)
                {
                    AddFlight(sprite, start, end, TotalTime * 0.3f * i / Mathf.Max(1, count - 1));
                }
            });
        }

        private void AddFlight(Sprite sprite, Vector3 start, Vector3 end, float delay)
        {
            var go = new GameObject(SpriteName);
            var rect = go.AddComponent<RectTransform>();
            rect.SetParent(transform, false);
            rect.sizeDelta = new Vector2(SpriteSize, SpriteSize);
            rect.position = start;
            go.AddComponent<Image>().sprite = sprite;

            // The control point scatters each sprite to one side of the straight line.
            float spread = Vector3.Distance(start, end) * 0.5f;
            Vector3 control = (start + end) * 0.5f + new Vector3(Random.Range(-spread, spread), Random.Range(-spread, spread), 0);
            var points = BezierUtils.GetBeizerList(start, control, end, Segments);
            var path = new Vector3[points.Length + 1];
            path[0] = start;
            points.CopyTo(path, 1);
            _flights.Add(new Flight { go = go, path = path, delay = delay });
        }

        void Update()
        {
            float duration = TotalTime * 0.7f;
            for (int i = _flights.Count - 1; i >= 0; i--)
            {
                var f = _flights[i];
                f.time += Time.deltaTime;
                float t = Mathf.Clamp01((f.time - f.delay) / duration) * (f.path.Length - 1);
                int k = Mathf.Min((int)t, f.path.Length - 2);
                f.go.transform.position = Vector3.Lerp(f.path[k], f.path[k + 1], t - k);
                if (f.time >= f.delay + duration)
                {
                    Destroy(f.go);
                    _flights.RemoveAt(i);
                }
            }
        }

        void OnDisable()
        {
            foreach (var f in _flights) Destroy(f.go);
            _flights.Clear();
        }
    }
}
