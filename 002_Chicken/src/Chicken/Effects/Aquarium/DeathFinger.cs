/*
 * Lets the player set off explosions by touching the screen outside the falling HUD, for seven
 * seconds, while the player keeps falling without slowing down. StartEffect adds a NoDecelerating
 * entry under the effect's Id, switches the player to NeutralFalling unless a Bathysphere effect
 * is active, and subscribes to the HUD touch event; EndEffect undoes those steps. Each touch is
 * mapped to world coordinates. It is drawn as a lab-specific explosion when on screen and is also
 * reported through the static ScreenTapped event. A looping red border clip is updated and drawn
 * every frame and fades with the remaining time.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using System.Linq;

namespace Chicken.Effects.Aquarium
{
    class DeathFinger : EffectWithPersistentId
    {
        public delegate void ScreenTappedHandler(Vector2 visualPos);

        private ClipRenderer _border_clip;
        /// <summary>
        /// Play-time ticks of the last explosion for each touch Id. An entry is created on press or
        /// on a first move and is dropped on release, so each finger is throttled separately.
        /// </summary>
        private Dictionary<int,Int64> _lastTouchTime = new Dictionary<int, long>();

        /// <summary>
        /// Static, so handlers stay attached across effect instances. They receive the world
        /// position of every explosion, including off-screen ones.
        /// </summary>
        public static event ScreenTappedHandler ScreenTapped;

        public override EEffect Name
        {
            get { return EEffect.DeathFinger; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(7); }
        }

        public override void LoadContent(Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            var cm = GameComponents.Instance.CurrentContentManager;
            var clip = cm.Load<AnimationClip>("Motions/OCEC/death_border");
            _border_clip = new ClipRenderer(clip);
            _border_clip.Loopable = true;
            _border_clip.LoadContent(sheet, "fireglow-red");
        }

        public override void StartEffect()
        {
            base.StartEffect();
            var gps = GameComponents.Instance.GameplayScreen;
            var player = gps.TestSubject;
            // Keyed by Id so EndEffect can remove exactly this entry again.
            player.NeutralFalling.Add(Id, new Chicken.States.Special.NoDecelerating());

            // Skipped while a Bathysphere effect runs, which leaves the player in whatever state
            // it holds.
            if (gps.CollectibleEffectManager.Effects.Any(e => e.Name == EEffect.Bathysphere) == false)
            {
                player.EnterState(EStateType.NeutralFalling);
            }
            
            // Unsubscribed in EndEffect; without that, touches would keep exploding after the
            // effect ends.
            gps.FallingHud.NonHudTouch += FallingHud_NonHudTap;
            _border_clip.Color = Color.White;
        }

        private void FallingHud_NonHudTap(List<TouchLocation> touches)
        {
            var gps = GameComponents.Instance.GameplayScreen;
            var cam = gps.Camera;
            foreach (var touch in touches)
            {
                var visualPos = cam.ScreenToWorld(touch.Position);

                switch (touch.State)
                {
                    // A dragged finger explodes at once if its touch has no record yet. Otherwise
                    // it explodes at most once per 0.7 seconds of play time: a move 0.5 s after
                    // the last explosion does nothing, while one 0.8 s after fires again.
                    case TouchLocationState.Moved:
                        if (_lastTouchTime.ContainsKey(touch.Id) == false)
                        {
                            ExplodeAndRecord(gps, touch, visualPos);
                        }
                        else
                        {
                            var timeSinceLastPress = gps.PlayTime.Ticks - _lastTouchTime[touch.Id];

                            var timeSpanSinceLastPress = TimeSpan.FromTicks(timeSinceLastPress);
                            if (timeSpanSinceLastPress.TotalSeconds > 0.7f)
                            {
                                ExplodeAndRecord(gps, touch, visualPos);
                            }
                        }
                    break;
                    case TouchLocationState.Pressed:
                        ExplodeAndRecord(gps, touch, visualPos);
                        break;
                    // Dropping the record lets a later touch with the same Id start fresh.
                    case TouchLocationState.Released:
                        _lastTouchTime.Remove(touch.Id);
                        break;
                    default:
                        break;
                }
            }
        }

        private void ExplodeAndRecord(GameplayScreen gps, TouchLocation touch, Vector2 visualPos)
        {
            // Stamps the current play time for this touch; the Moved branch measures its 0.7 s gap
            // from this value.
            _lastTouchTime[touch.Id] = gps.PlayTime.Ticks;
            TriggerExplosion(visualPos);
        }

        private void TriggerExplosion(Vector2 visualPos)
        {
            BoomAt(visualPos);

            // Fires even when BoomAt drew nothing because the point was off screen.
            if (ScreenTapped != null)
            {
                ScreenTapped(visualPos);
            }
        }

        private void BoomAt(Vector2 explPos)
        {
            var gps = GameComponents.Instance.GameplayScreen;
            var labEnum = gps.ExperimentFactory.LaboratoryRuntimeData.Name;
            // An explosion clip must exist for the current laboratory, since it is read by
            // indexer. The sound below is optional and plays only when the lab has one.
            var crtExplosionClip = Obstacles.DestructibleObstacle.ExplosionClipNamesByLab[labEnum];

            var cam = gps.Camera;
            // Off-screen points get neither the clip nor the sound.
            if (explPos.IsOnScreen(cam))
            {
                gps.AnimationsRenderer.AddActiveClip(crtExplosionClip, explPos, false, SpriteSheet,
                                                             "particle_4", false);
                if (Obstacles.DestructibleObstacle.ExplosionSoundsByLab.ContainsKey(labEnum))
                {
                    var destructedSounds = Obstacles.DestructibleObstacle.ExplosionSoundsByLab[labEnum];
                    GameComponents.Instance.Audio.Gameplay.PlaySound(destructedSounds, false, false);
                }
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            // Stays 1 until the last two seconds, then falls linearly to 0: with 1.5 s left it is
            // 0.75.
            var pctLeft = MathHelper.Clamp(((float)RemainingTime.TotalSeconds)/2.0f, 0, 1);

            _border_clip.Update(time.ElapsedSeconds(), pctLeft);
        }

        public override void DrawNoCamera(GameTime time)
        {
            base.DrawNoCamera(time);
            _border_clip.Draw();
        }

        public override void EndEffect()
        {
            base.EndEffect();
            var gps = GameComponents.Instance.GameplayScreen;
            var player = gps.TestSubject;


            // A dead player only loses the score multiplier; the NoDecelerating entry and the
            // state are left as they are.
            if (player.IsDead)
            {
                player.State.RemoveScoreMultiplier();
            }
            else
            {
                player.NeutralFalling.Remove(Id);
                // As at start, a running Bathysphere keeps control of the player's state.
                if (gps.CollectibleEffectManager.Effects.Any(e => e.Name == EEffect.Bathysphere) == false)
                {
                    player.EnterState(EStateType.NeutralFalling);
                }
            }

            gps.FallingHud.NonHudTouch -= FallingHud_NonHudTap;

        }
    }
}
