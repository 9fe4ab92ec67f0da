// Stand-in for the Spine runtime (not Spine): skeleton data, skins, slots and animation state kept in
// memory, drawing nothing, so that a dressed skeleton can be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class SlotData
    {
        public readonly string name, attachmentName;

        public SlotData(string name, string attachmentName)
        {
            this.name = name;
            this.attachmentName = attachmentName;
        }
    }

    /// <summary>
    /// Slots with the attachment each shows in setup pose, skins by name and animations by name.
    /// </summary>
    public class SkeletonData
    {
        public readonly List<SlotData> slots = new List<SlotData>();
        public readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        public readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
    }

    public class Attachment
    {
        public readonly string name;
        public readonly Sprite sprite;

        public Attachment(string name, Sprite sprite)
        {
            this.name = name;
            this.sprite = sprite;
        }
    }

    public class Skin
    {
        public readonly string name;
        internal readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();

        public Skin(string name) { this.name = name; }

        public Attachment GetAttachment(int slotIndex, string name) =>
            attachments.TryGetValue((slotIndex, name), out Attachment attachment) ? attachment : null;

        public void SetAttachment(int slotIndex, string name, Attachment attachment) => attachments[(slotIndex, name)] = attachment;
    }

    public class Slot
    {
        public readonly SlotData data;
        public float a = 1;
        public Attachment attachment;

        public Slot(SlotData data) { this.data = data; }

        public string name => data.name;
    }

    public class Skeleton
    {
        public readonly SkeletonData data;
        public readonly List<Slot> slots;
        public Skin skin;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            slots = data.slots.Select(s => new Slot(s)).ToList();
        }

        public Skin Skin => skin;

        public void SetSkin(string skinName)
        {
            if (!data.skins.TryGetValue(skinName, out Skin found)) throw new ArgumentException("Skin not found: " + skinName);
            SetSkin(found);
        }

        public void SetSkin(Skin newSkin) => skin = newSkin;

        /// <summary>
        /// Each slot shows the current skin's attachment for its setup attachment name, at full alpha.
        /// </summary>
        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].attachment = skin?.GetAttachment(i, slots[i].data.attachmentName);
                slots[i].a = 1;
            }
        }

        public int FindSlotIndex(string slotName) => slots.FindIndex(s => s.name == slotName);
        public Slot FindSlot(string slotName) => slots.Find(s => s.name == slotName);
    }

    public class Animation
    {
        public readonly string name;
        public readonly float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        internal float time;
        internal bool done;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (!data.animations.TryGetValue(animationName, out Animation animation)) throw new ArgumentException("Animation not found: " + animationName);
            return tracks[trackIndex] = new TrackEntry { animation = animation, loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null;

        /// <summary>
        /// Raises Complete each time an entry reaches its animation's duration: every loop of a looping
        /// one, once otherwise.
        /// </summary>
        public void Update(float delta)
        {
            foreach (KeyValuePair<int, TrackEntry> track in tracks.ToList())
            {
                TrackEntry entry = track.Value;
                entry.time += delta;
                while (!entry.done && entry.animation.duration > 0 && entry.time >= entry.animation.duration && tracks[track.Key] == entry)
                {
                    if (entry.loop) entry.time -= entry.animation.duration;
                    else entry.done = true;
                    Complete?.Invoke(entry);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Skeleton skeleton;
        public Spine.AnimationState state;

        /// <summary>
        /// Makes the skeleton and its animation state from the data the host gives it.
        /// </summary>
        public void Initialize(SkeletonData skeletonData)
        {
            skeleton = new Skeleton(skeletonData);
            state = new Spine.AnimationState(skeletonData);
        }

        void Update() => Update(Time.deltaTime);

        public void Update(float deltaTime) => state.Update(deltaTime);
    }
}

// Spine.Unity.Modules, which the screens import and call nothing in, exists through this namespace.
namespace Spine.Unity.Modules.AttachmentTools
{
    public static class SkinUtilities
    {
        /// <summary>
        /// A new skin holding every attachment of the original.
        /// </summary>
        public static Skin GetClone(this Skin original)
        {
            Skin clone = new Skin(original.name);
            foreach (KeyValuePair<(int, string), Attachment> pair in original.attachments) clone.attachments[pair.Key] = pair.Value;
            return clone;
        }
    }

    public static class AttachmentCloneExtensions
    {
        /// <summary>
        /// A new attachment of the same name that shows the sprite.
        /// </summary>
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial, bool premultiplyAlpha = true,
            bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false) => new Attachment(o.name, sprite);
    }
}

namespace Spine.Unity.Examples
{
    /// <summary>
    /// Only makes the namespace exist: the screens import it and call nothing in it.
    /// </summary>
    public static class Examples { }
}
