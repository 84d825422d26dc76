/*
 * Plays named frame animations at given positions, each play with its own repetition count.
 * Animations are registered once by name, and PlayAnimation starts an independent looping sprite
 * from one of them. Update advances every active sprite and retires it once it has passed its Stop
 * event frame the requested number of times. Draw renders whatever is still active.
 */
using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;

namespace Chicken
{
    public class FrameBasedAnimationsRenderer
    {
        private class AnimationData
        {
            public AnimatedSprite AnimatedSprite;
            /// <summary>
            /// Repetitions still to play, decreased at each Stop event frame.
            /// </summary>
            public int PlaysLeft;
        }

        Dictionary<string, Animation> _animations;
        List<AnimationData> _sprites;
        List<AnimationData> _spritesTemp;

        public FrameBasedAnimationsRenderer()
        {
            this._animations = new Dictionary<string, Animation>();
            this._sprites = new List<AnimationData>();
            this._spritesTemp = new List<AnimationData>();
        }

        public bool ContainsAnimation(string name)
        {
            return this._animations.ContainsKey(name);
        }

        public void AddAnimation(string name, Animation animation)
        {
            // The first animation registered under a name is kept; later ones with that name are
            // ignored.
            if (!this._animations.ContainsKey(name))
                this._animations.Add(name, animation);
        }

        public void PlayAnimation(string name, Vector2 position, int times=1)
        {
            // An unknown name starts nothing.
            if (!this._animations.ContainsKey(name)) return;

            AnimatedSprite animatedSprite = CreateAnimatedSprite(name, position);

            _sprites.Add(new AnimationData()
            {
                AnimatedSprite = animatedSprite,
                PlaysLeft = times
            });
        }

        private AnimatedSprite CreateAnimatedSprite(string name, Vector2 position)
        {
            Animation animation = this._animations[name];
            AnimatedSprite animatedSprite = new AnimatedSprite();
            animatedSprite.LoadContent(new AnimationState(animation));
            animatedSprite.Update(0);
            // The sprite loops so one sprite can repeat; the count in AnimationData, not the
            // sprite, decides when it stops.
            animatedSprite.Loopable = true;
            animatedSprite.Position = position;
            return animatedSprite;
        }

        public void Update(GameTime time)
        {
            // vreau sa pot schimba lista de sprites pe parcurs
            // intrucat alea din sprites se sterg din timpul animatiei
            _spritesTemp.Clear();
            // Loops over a copy because finished sprites are removed from _sprites inside the
            // loop, which would break enumeration of that list.
            _spritesTemp.AddRange(_sprites);

            foreach (var animationData in _spritesTemp)
            {
                // obtinem animatia curenta a sprite-ului
                AnimationState animationState = animationData.AnimatedSprite.CurrentAnimation;

                // verificam daca animatia curenta e in frame cu evenimente ce interzic loopul (isLoop=false)
                if (animationState.IsEventFrame)
                {
                    // animatia a ajuns in frame cu eveniment
                    // stergem single play
                    if (animationData.AnimatedSprite.CurrentAnimation.FrameEventName == EAnimationEventName.Stop)
                    {
                        animationData.PlaysLeft--;
                        // A times value of 0 or less still plays once, since the sprite is removed
                        // at its first Stop frame.
                        if (animationData.PlaysLeft <= 0)
                            _sprites.Remove(animationData);

                    }
                }

                // A sprite removed just above still gets this last update, but Draw no longer sees
                // it.
                animationData.AnimatedSprite.Update(time);

            }
        }

        public void Draw(GameTime time)
        {
            foreach (var animationData in _sprites)
            {
                animationData.AnimatedSprite.Draw(time);
            }
        }

        public void Clear()
        {
            // Also drops the registered animations, so they must be added again before anything
            // can play.
            _animations.Clear();
            _sprites.Clear();
            _spritesTemp.Clear();
        }
    }
}
