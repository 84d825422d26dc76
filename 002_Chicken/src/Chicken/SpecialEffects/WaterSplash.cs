/*
 * Scatters water drops across the view and fades them out, as a special effect. LoadContent loads
 * the drop sprite and builds a 3 by 5 grid of free cells. Play clears everything, then gives each
 * drop a random scale, a random opacity and a free cell, and starts a fading transition. Update
 * ends the effect through OnSpecialEffectEnded once that transition finishes, and Draw renders
 * each drop relative to the camera. LoadContent must run before Play, and Play before Update or
 * Draw, since the lists and the transition are created there.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    class WaterSplash : BasicSpecialEffect
    {
        /// <summary>
        /// Fifteen drops match the fifteen cells of the 3 by 5 grid, so every drop gets a cell.
        /// </summary>
        private const int NrDrops = 15;
        /// <summary>
        /// Cell indices are multiplied by this to give pixel offsets: cell (2, 4) becomes (320,
        /// 640).
        /// </summary>
        private const int CellSize = 160;
        private StaticSprite _waterDrop;
        /// <summary>
        /// Maps each grid cell to whether it is still free; GetAvailableLocation flips entries to
        /// false as it hands cells out.
        /// </summary>
        private Dictionary<Vector2, bool> _availablePos;
        private List<Vector2> _positions, _scales;
        private List<float> _opacities;
        private Transition1D _opacityTransition;

        #region Implementation of BasicSpecialEffect

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.WaterSplash; }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _waterDrop = sheet.GetSprite("WaterDrop");
            _waterDrop.Origin = _waterDrop.UnscaledSize / 2;

            _positions = new List<Vector2>();
            _scales = new List<Vector2>();
            _opacities = new List<float>();
            _availablePos = new Dictionary<Vector2, bool>();

            CreateAvailablePositions();
        }

        /// <summary>
        /// Going through Play draws a fresh random layout and restarts the fade.
        /// </summary>
        public override void Double()
        {
            base.Double();
            Play();
        }

        public override void Play()
        {
            ClearAll();
            GetNewData();

            // The transition's Value scales every drop's alpha in Draw, so all drops fade
            // together.
            _opacityTransition = new Transition1D(0.75f, 0, TimeSpan.FromSeconds(5));
        }


        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Once the transition is finished, the effect reports its end and the transition is no
            // longer updated.
            if (_opacityTransition.IsFinished)
            {
                OnSpecialEffectEnded(this);
                return;
            }

            _opacityTransition.Update(elapsedTime);
        }

        private void ClearAll()
        {
            _positions.Clear();
            _scales.Clear();
            _opacities.Clear();

            _availablePos.Clear();
            // The grid is rebuilt so all fifteen cells are free again for the new layout.
            CreateAvailablePositions();
        }

        private void CreateAvailablePositions()
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    _availablePos.Add(new Vector2(i, j), true);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 camPos = GameComponents.Instance.GameplayScreen.Camera.Position.ToVector2();
            for (int i = 0; i < NrDrops; i++)
            {
                _waterDrop.Scale = _scales[i];
                // Final alpha is the drop's own opacity times the shared fade value; for example,
                // 0.5 × 0.75 = 0.375.
                Renderer.DrawGraphics(_waterDrop, camPos + _positions[i], Color.White * _opacities[i] * _opacityTransition.Value);
            }
        }




        #endregion

        private void GetNewData()
        {
            Random r = new Random();
            for (int i = 0; i < NrDrops; i++)
            {
                // Next(1, 5) yields 1 to 4, so scales are 0.5, 1, 1.5 or 2.
                _scales.Add(new Vector2(r.Next(1, 5) / 2f));
                // Next(1, 6) yields 1 to 5, giving opacities from 1/6 to 5/6.
                _opacities.Add(r.Next(1, 6) / (float)6);
                Vector2? location = GetAvailableLocation();
                // A null means every cell is taken, and it ends the loop early.
                if (location == null)
                    return; //we have reached our maximum

                _positions.Add(new Vector2((location.Value.X * CellSize), (location.Value.Y * CellSize)));
            }
        }

        private Vector2? GetAvailableLocation()
        {
            Vector2? location = null;
            // Takes the first entry still marked free in the dictionary's enumeration order and
            // marks it taken, so no two drops share a cell.
            foreach (var item in _availablePos)
            {
                if (item.Value)
                {
                    location = item.Key;
                    break;
                }
            }

            if (location != null)
            {
                _availablePos[(Vector2)location] = false;
                return location;
            }

            return null;
        }
    }
}
