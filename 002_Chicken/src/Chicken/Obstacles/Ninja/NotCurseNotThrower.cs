/*
 * Hangs a rope sprite with three lanterns that slide along it at a constant speed and wrap from
 * one end back to the other. Each lantern carries a collectible picked at random, weighted by the
 * probabilities in the current level chunk's collectible settings. Init places the rope and
 * spreads the lanterns evenly along it, shifted by the placement phase. Update moves every
 * lantern, and each lantern checks its own sensor for the chicken. A lantern hands out its
 * collectible at most once and afterwards draws only itself. RemoveAndDestroy queues every
 * lantern's sensor body for removal.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Collectibles;
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Chicken.Obstacles.Ninja
{
    class NotCurseNotThrower : DestructibleObstacle
    {
        const int CountColls = 3;
        const float Velocity = 80;

        StaticSprite _railSprite;
        float _startX;
        float _lenX;
        float _railY;

        List<Lampjohn> _lampjohns = new List<Lampjohn>(CountColls);

        public override void Init()
        {
            base.Init();

            _railSprite = Factory.SpriteSheet.GetSprite("lampion_rope");
            // The origin X is half of the unscaled width minus 390, so the pivot sits left of the
            // sprite's middle; _startX below is derived from it.
            _railSprite.Origin = new Vector2((_railSprite.UnscaledSize.X - 390)/2, _railSprite.UnscaledSize.Y/2);
            _railSprite.Position = FirstAresWorldPosition.WorldToVisual();
            _railSprite.Rotation = 0;
            // _startX is the rope's left edge in visual space: position minus the scaled origin.
            // Together with _lenX, the full scaled width, it bounds the lantern range [_startX,
            // _startX + _lenX).
            _startX = _railSprite.Position.X - _railSprite.Origin.X * _railSprite.Scale.X;
            _railY = _railSprite.Position.Y;
            _lenX = _railSprite.Size.X;

            var cp = GameComponents.Instance.GameplayScreen.Experiment.ChunkConfigProducer;
            var lvlId = BlockModule.LevelChunk.Id;
            var genCfg = cp.GetConfig(lvlId);
            var cfs = genCfg.CollectibleFactories;
            var sett = genCfg.CollectibleSettings;
            // Each factory is weighted by the Probability stored under its Name in the chunk's
            // settings; ItemsChanged runs once before any RandomItem draw.
            var chooser = new ItemChooser<CollectibleFactory>(c => sett[c.Name].Probability, cfs, null);
            chooser.ItemsChanged();

            var rnd = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator.Random;
            // The phase shifts the whole set of lanterns along the rope by a fraction of its
            // length.
            var initialOffset = InitialPhase * _lenX;
            for (var i = 0; i < CountColls; i++)
            {
                var cf = chooser.RandomItem(rnd);
                var lampjohn = new Lampjohn(Factory.SpriteSheet, cf, rnd.NextDouble() < 0.5f);
                // Lanterns are spaced a third of the rope apart and wrapped by the modulo; e.g.
                // _lenX 300 and InitialPhase 0.5 give offsets (0+150)%300=150, (100+150)%300=250
                // and (200+150)%300=50 from _startX.
                lampjohn.Position = new Vector2(_startX + (_lenX * i / (float)CountColls + initialOffset) % _lenX, _railY);
                _lampjohns.Add(lampjohn);
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            var unscaled = time.ElapsedSeconds();
            // Speed is 80 visual units per second; placements with a phase above 0.5 run right to
            // left.
            var move = Velocity * unscaled;
            if (InitialPhase > 0.5f)
                move = -move;

            foreach (var lampjohn in _lampjohns)
            {
                // Adding _lenX before the modulo keeps a leftward step non-negative, because C# %
                // keeps the dividend's sign; e.g. relative x 2, move -5, _lenX 300 gives
                // (2-5+300)%300 = 297, wrapping to the far end.
                lampjohn.Position = new Vector2(((lampjohn.Position.X - _startX + move + _lenX)%_lenX + _startX), _railY);
                lampjohn.Update(time);
            }
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);

            // The rope is drawn first so the lanterns appear over it.
            _railSprite.Draw(time);
            foreach (var lampjohn in _lampjohns)
                lampjohn.Draw(time);
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            foreach (var lampjohn in _lampjohns)
                lampjohn.RemoveAndDestroy();
            // Clearing the list stops Update and DrawBehind from touching lanterns whose sensors
            // are already queued for removal.
            _lampjohns.Clear();
        }
    }

    /// <summary>
    /// One lantern on the rope: its sprite, the collectible's in-level sprite hanging below it, and
    /// a static circular sensor body kept at the collectible sprite's position.
    /// </summary>
    class Lampjohn
    {
        StaticSprite _sprite;
        StaticSprite _collSprite;
        Vector2 _collCenterOffset;

        Body _sensor;
        private CollectibleFactory _coll;
        bool _collected;

        public Lampjohn(ISpriteSheet sheet, CollectibleFactory cf, bool red)
        {
            _coll = cf;

            var spriteName = red ? "lampion_red" : "lampion_white";
            _sprite = sheet.GetSprite(spriteName);
            // The origin lies near the top centre of the sprite, so Position is the point where
            // the lantern hangs from the rope.
            _sprite.Origin = _sprite.Size * new Vector2(0.50666666f, 0.042016808f);

            _collSprite = cf.InLevelCollectibleSprite();
            // The collectible is drawn about half the lantern's height below the hanging point.
            _collCenterOffset = _sprite.Size * new Vector2(0, 0.5042017f);

            var bdef = new BodyDef();
            bdef.type = BodyType.Static;

            // The radius is 55/75 of the sprite width, halved; e.g. a width of 75 gives 27.5
            // visual units before conversion to world units.
            var r = _sprite.Size.X * 55 / 75 /2;

            var fdef = new FixtureDef
                       {
                           isSensor = true,
                           shape = new CircleShape { _radius = r.ToWorld() }
                       };

            var screen = GameComponents.Instance.GameplayScreen;
            // The sensor exists in the gameplay world from construction, so a lantern must be
            // built while the gameplay screen is available.
            _sensor = screen.World.CreateBody(bdef);
            _sensor.CreateFixture(fdef);
        }

        public void Update(GameTime time)
        {
            if (_collected)
                return;

            var components = GameComponents.Instance;

            // Walks the sensor's contacts; the first touching chicken contact applies the
            // collectible, marks it collected and returns, so it is granted only once.
            for (var edge = _sensor.GetContactList(); edge != null; edge = edge.Next)
            {
                if (edge.Contact.IsTouching() && edge.Contact.IsChickenContact(components))
                {
                    _coll.AffectPlayer(default(TimeSpan));
                    _coll.OnCollected();
                    _collected = true;
                    return;
                }
            }
        }

        public void Draw(GameTime time)
        {
            _sprite.Draw(time);
            if (!_collected)
                _collSprite.Draw(time);
        }

        public void RemoveAndDestroy()
        {
            var screen = GameComponents.Instance.GameplayScreen;
            // The sensor is queued on the screen's removal list rather than destroyed here.
            screen.BodiesToBeRemoved.Add(_sensor);
        }

        public Vector2 Position
        {
            get { return _sprite.Position; }
            // The setter keeps the lantern sprite, the collectible sprite and the sensor together;
            // the sensor follows the collectible sprite, so pickups happen at the collectible and
            // not at the hanging point.
            set
            {
                _sprite.Position = value;
                _collSprite.Position = _collCenterOffset + value;
                _sensor.Position = _collSprite.Position.VisualToWorld();
            }
        }
    }
}
