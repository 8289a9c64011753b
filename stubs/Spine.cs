// Stand-in for the Spine runtime (Spine, Spine.Unity): not Spine's code, only the members that the
// game calls. Animations are named placeholders with a duration; a track entry counts the time it
// has played, so IsComplete tells when a one-shot animation has run its length.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public float ScaleX { get; set; } = 1;
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float TimeScale { get; set; } = 1;
        public float TrackTime { get; internal set; }
        public bool IsComplete => TrackTime >= Animation.Duration;
    }

    public class AnimationState
    {
        private readonly TrackEntry[] tracks = new TrackEntry[4];

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) =>
            tracks[trackIndex] = new TrackEntry { Animation = animation, Loop = loop };

        public TrackEntry GetCurrent(int trackIndex) => tracks[trackIndex];

        internal void Update(float delta)
        {
            foreach (var entry in tracks)
                if (entry != null) entry.TrackTime += delta * entry.TimeScale;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Skeleton Skeleton { get; } = new Skeleton();
        public Spine.AnimationState state { get; } = new Spine.AnimationState();
        public Spine.AnimationState AnimationState => state;

        private void Update() => state.Update(Time.deltaTime);
    }

    public class AnimationReferenceAsset : ScriptableObject
    {
        public Animation Animation { get; }
        public AnimationReferenceAsset(string name, float duration)
        {
            this.name = name;
            Animation = new Animation(name, duration);
        }
        public static implicit operator Animation(AnimationReferenceAsset asset) => asset.Animation;
    }
}
