/*
 * Keeps clip animations pinned to the test subject, turning their offsets with the body's rotation
 * on every update. Clips are added with a tag and can be faded out by tag at a given speed. A clip
 * leaves the list once its renderer reports it has stopped. A fully faded clip is also removed
 * from the gameplay screen's animations renderer.
 */
using System.Collections.Generic;
using Chicken.Extensions;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Chicken.Player;

namespace Chicken.Helpers
{
    /// <summary>
    /// This is a struct, so any change to a list element must be written back with an index
    /// assignment.
    /// </summary>
    struct StuckClip
    {
        public ClipRenderer Clip;
        public Vector2 Offset;
        public string Tag;
        public float FadeValue;
        /// <summary>
        /// Null means the clip is not fading; FadeClips sets it.
        /// </summary>
        public float? FadeSpeed;
        public StuckClip(ClipRenderer clip, Vector2 offset, string tag)
        {
            FadeValue = 1;
            FadeSpeed = null;
            this.Clip = clip;
            this.Offset = offset;
            this.Tag = tag;
        }
    }

    public class GameplayAnimationsHelper
    {
        List<StuckClip> stuckClips = new List<StuckClip>();
        List<StuckClip> dead = new List<StuckClip>();
        GameComponents _components = GameComponents.Instance;

        public GameplayAnimationsHelper()
        {
        }

        public void StickToSubject(ClipRenderer renderer, Vector2 offset, string tag)
        {
            stuckClips.Add(new StuckClip(renderer, offset, tag));
            // The first position ignores rotation; Update applies rotation from then on.
            renderer.DrawPosition = _components.GameplayScreen.TestSubject.Position.WorldToVisual()
                - offset;
        }

        public void Update(float elapsedSeconds)
        {
            dead.Clear();
            TestSubject t = _components.GameplayScreen.TestSubject;
            Vector2 position = t.Position.WorldToVisual();
            Matrix rot = Matrix.CreateRotationZ(t.Snowman.Body.Rotation);

            for (int i = 0; i < stuckClips.Count; i++)
            {
                StuckClip clip = stuckClips[i];
                var renderer = clip.Clip;
                var offset = clip.Offset;
                // Stopped clips are only collected here and removed after the loop, so indexes
                // stay valid.
                if (renderer.Stopped)
                    dead.Add(clip);

                // The offset is rotated with the body and subtracted, so the clip keeps its place
                // relative to the chicken as it turns.
                renderer.DrawPosition = position - Vector2.Transform(offset, rot);
                if (clip.FadeSpeed.HasValue)
                {
                    // At the default speed of 2, FadeValue goes from 1 to 0 in half a second.
                    clip.FadeValue -= elapsedSeconds * clip.FadeSpeed.Value;
                    if (clip.FadeValue < 0)
                    {
                        _components.GameplayScreen.AnimationsRenderer.RemoveClip(clip.Clip);
                        clip.FadeValue = 0;
                    }
                    // Writes the changed copy back; without this the fade would never progress.
                    stuckClips[i] = clip;
                    renderer.Color = Color.White * clip.FadeValue;
                }
            }

            foreach (var d in dead)
            {
                stuckClips.Remove(d);
            }
        }

        public void FadeClips(string tag, float fadeSpeed = 2)
        {
            for (int i = 0; i < stuckClips.Count; i++)
            {
                var clip = stuckClips[i];
                // Every clip with a matching tag starts fading; the others keep their current
                // state.
                if(clip.Tag == tag)
                {
                    clip.FadeSpeed = fadeSpeed;
                    stuckClips[i] = clip;
                }
            }
        }

        public void ClearAllClips()
        {
            // Removes each clip from the screen's renderer before forgetting it.
            foreach (var clip in stuckClips)
            {
                _components.GameplayScreen.AnimationsRenderer.RemoveClip(clip.Clip);
            }
            stuckClips.Clear();
        }
    }
}
