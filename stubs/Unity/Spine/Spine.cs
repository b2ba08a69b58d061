// Stands in for the Spine runtime types src/Spine lacks (AnimationState with tracks, Skeleton, AtlasPage, SkeletonGraphic, ...).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name ?? throw new ArgumentNullException(nameof(name)); Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// IsComplete here stays false on a looping track, unlike Spine, where it becomes true once the
    /// looping track has played through its animation once.
    /// </summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        // Played through once (always false while looping or for an animation without a known duration).
        public bool IsComplete => !Loop && Animation.Duration > 0 && TrackTime >= Animation.Duration;
        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    // Records the current animation of each track and advances track times.
    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => SetAnimation(trackIndex, new Animation(animationName, 0), loop);
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop };
        }
        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        public void Update(float delta)
        {
            foreach (var e in tracks) if (e != null) e.TrackTime += delta * TimeScale * e.TimeScale;
        }
    }

    public class Skeleton
    {
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
    }

    public class AtlasPage
    {
        public string name;
        public int width, height;
        public object rendererObject;
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    public class MeshGenerator { }

    // A UI skeleton: its AnimationState advances in game time each Update; nothing is drawn.
    // (The Spine.Unity interfaces live in src/Spine, in the game's assembly, so they are not listed here.)
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        AnimationState state;
        Skeleton skeleton;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public AnimationState AnimationState { get { Initialize(false); return state; } }
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public bool IsValid => skeleton != null;

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            skeleton = new Skeleton();
            state = new AnimationState();
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Awake() => Initialize(false);

        void Update() { if (!freeze) Update(Time.deltaTime); }

        public void Update(float deltaTime)
        {
            Initialize(false);
            state.Update(deltaTime * timeScale);
        }
    }
}
