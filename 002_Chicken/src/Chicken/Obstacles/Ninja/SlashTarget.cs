/*
 * Shuriken slash that repeatedly plays a one-shot animation at a randomly chosen spot and kills
 * the chicken if it touches the slash during a short window of that animation. Each target owns a
 * static sensor body shaped like the slash. The Position and Rotation setters keep the clip
 * transform and the sensor in step. When the clip stops, the target returns its spot to the pool
 * of free positions and draws a new one; the sensor must exist before the first position is set,
 * because the setters write to it.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Chicken.Obstacles.Ninja
{
    class SlashTarget
    {
        List<Vector2> _freePositions;
        ClipRenderer _clip;

        Body _sensor;

        Random _rand;
        SlashBombardment _parent;

        public SlashTarget(ISpriteSheet sheet, List<Vector2> freePositions, Random rand, SlashBombardment parent)
        {
            _freePositions = freePositions;
            _rand = rand;
            _parent = parent;

            var components = GameComponents.Instance;
            var clip = components.CurrentContentManager.Load<AnimationClip>("Motions/OCEC/slash_bombardment");
            _clip = new ClipRenderer(clip);
            _clip.Loopable = false;
            _clip.LoadContent(sheet, "3d_shurikens1");
            // A random start time between 0 and 3.5 seconds keeps several targets from slashing in
            // unison.
            _clip.Timer = _clip.realTimer = (float)rand.NextDouble() * 3.5f;

            CreateSensorForAnimation();
            ChooseRandomPosition(true);
        }

        /// <summary>
        /// The current spot goes back into the pool before drawing, so the same spot can come up
        /// again. The drawn spot is removed, so targets sharing one list never hold the same spot.
        /// An empty pool on the first call makes the indexing throw.
        /// </summary>
        void ChooseRandomPosition(bool firstTime = false)
        {
            if (!firstTime)
            {
                _freePositions.Add(Position);
            }
            int nextRandomIndex = _rand.Next(0, _freePositions.Count);
            Vector2 newPosition = _freePositions[nextRandomIndex];
            _freePositions.RemoveAt(nextRandomIndex);
            Position = newPosition;
            Rotation = (float)_rand.NextDouble();
        }

        void CreateSensorForAnimation()
        {
            BodyDef bd = new BodyDef();
            bd.type = BodyType.Static;

            FixtureDef fd = new FixtureDef();
            fd.isSensor = true;

            PolygonShape shape = new PolygonShape();
            Vector2 animationSize = new Vector2(100f, 19.2f).VisualToWorld();
            // The anchor sits at the body origin, three quarters along the width and halfway down.
            // The box therefore spans -0.75 to 0.25 of the width in x, and plus or minus half the
            // height in y, around the sensor position.
            Vector2 anchor = new Vector2(animationSize.X * 3f / 4f, animationSize.Y / 2f);
            Vector2[] vertices = new Vector2[]
            {
                -anchor,
                new Vector2(animationSize.X - anchor.X, -anchor.Y),
                animationSize - anchor,
                new Vector2(-anchor.X, animationSize.Y - anchor.Y)
            };

            shape.Set(vertices, vertices.Length);
            fd.shape = shape;

            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            _sensor = gameplayScreen.World.CreateBody(bd);
            _sensor.CreateFixture(fd);
        }

        public void Update(GameTime time)
        {
            _clip.Update(time.ElapsedSeconds());
            if (_clip.Stopped)
            {
                // The clip is not loopable, so its timers are rewound and Stopped is cleared by
                // hand before the target moves.
                _clip.Timer = 0f;
                _clip.realTimer = 0f;
                _clip.Stopped = false;
                ChooseRandomPosition();
            }

            if (IsInDeadlyPhase(_clip))
            {
                for (ContactEdge edge = _sensor.GetContactList(); edge != null; edge = edge.Next)
                {
                    if (edge.Contact.IsTouching() && edge.Contact.InvolvesBody(GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body))
                    {
                        _parent.KillChicken();
                    }
                }
            }
        }

        bool IsInDeadlyPhase(ClipRenderer clip)
        {
            // The slash is deadly only while the timer is strictly between 2.82 and 3 seconds.
            return (clip.Timer > 2.82f && clip.Timer < 3f);
        }

        public void Draw(GameTime time)
        {
            _clip.Draw();
        }

        public Vector2 Position
        {
            get
            {
                return _clip.Transform.Position;
            }
            set
            {
                Transform2D transform = _clip.Transform;
                transform.Position = value;
                _clip.Transform = transform;

                Vector2 v = value.VisualToWorld();
                _sensor.Position = v;
            }
        }

        public float Rotation
        {
            get
            {
                return _sensor.Rotation;
            }
            set
            {
                Transform2D transform = _clip.Transform;
                transform.Rotation = value;
                _clip.Transform = transform;

                // The sensor angle is offset by 0.23 from the clip angle. The getter reports the
                // sensor angle, so reading it back returns 0.23 less than the value set.
                _sensor.Rotation = value - 0.23f;
            }
        }

        public void RemoveAndDestroy()
        {
            // The sensor is queued on the screen's removal list rather than destroyed here.
            GameComponents.Instance.GameplayScreen.BodiesToBeRemoved.Add(_sensor);
        }
    }
}
