/*
 * Shows a vertical level progress bar that follows the test subject's height, plus marks where
 * deaths happened and a fixed indicator sprite. ReinitializeProgressBar sets the bar's range and
 * IncreaseLevelProgressEnd extends it. Each Update feeds the subject's visual Y straight into the
 * bar. Death mark positions are kept in panel coordinates, survive tombstoning through
 * OnDeactivated and OnActivated, and are drawn with the panel's alpha.
 */
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.HUD
{
    public class ChunkProgressViewer : PanelBase
    {
        /// <summary>
        /// The bar's offset from the panel origin; death marks add the same offset so they line up
        /// with the bar.
        /// </summary>
        Vector2 _levelProgressDeltaPos = new Vector2(0, 80);

        ProgressBar _levelProgress;
        List<Vector2> _deathMarkPositions;
        StaticSprite _deathMark;
        StaticSprite _levelProgressBarIndicator;

        GameComponents _components = GameComponents.Instance;

        readonly Vector2 BackgroundScale = new Vector2(1, 600);

        public ChunkProgressViewer(ISpriteSheet sheet)
        {

            StaticSprite stepSprite = sheet.GetSprite("LevelProgressStep",
                sheet.GetRectangle("LevelProgressStep").WithoutBorders());
            StaticSprite backgroundSprite = sheet.GetSprite("LevelProgressContainer",
                sheet.GetRectangle("LevelProgressContainer").WithoutBorders());

            // Stretches the container 600 times vertically while keeping its width.
            backgroundSprite.Scale = BackgroundScale;

            _levelProgress = new ProgressBar(stepSprite, backgroundSprite, Vector2.Zero, Vector2.UnitY, 0, 0, 0);
            _levelProgress.Position = _levelProgressDeltaPos;

            CreateIndicator(sheet);
            CreateDeathMark(sheet);

            AddControl(_levelProgress);
        }

        public void IncreaseLevelProgressEnd(float diff)
        {
            // Moves only the end of the range, leaving the start and the current value unchanged.
            _levelProgress.Max += diff;
        }

        private void CreateDeathMark(ISpriteSheet sheet)
        {
            _deathMarkPositions = new List<Vector2>();
            _deathMark = sheet.GetSprite("LevelProgressBarDeathMark");
        }

        private void CreateIndicator(ISpriteSheet sheet)
        {
            _levelProgressBarIndicator = sheet.GetSprite("ProgressIndicator");
            // A fixed position that does not depend on the bar's value.
            _levelProgressBarIndicator.Position = new Vector2(2 - 4, 648);
        }

        public float Min
        {
            get
            {
                return _levelProgress.Min;
            }
        }

        public float Max
        {
            get
            {
                return _levelProgress.Max;
            }
        }

        public List<Vector2> DeathMarkPositions
        {
            get
            {
                return _deathMarkPositions;
            }
            // The setter keeps the caller's list itself, so later marks and Reset change that same
            // list.
            set
            {
                _deathMarkPositions = value;
            }
        }

        public float Value
        {
            get
            {
                return _levelProgress.Value;
            }
        }

        public void AddNewDeathMark(float lerped)
        {
            // lerped is a fraction along the bar: on a bar 600 high, 0.5 puts the mark at (0, 380)
            // once the 80-pixel offset is added.
            _deathMarkPositions.Add(new Vector2(0, lerped * _levelProgress.Size.Y) + _levelProgressDeltaPos);
        }

        public void ReinitializeProgressBar(float minValue, float maxValue)
        {
            _levelProgress.Min = minValue;
            _levelProgress.Max = maxValue;
            // Starts the bar empty, at its minimum.
            _levelProgress.Value = minValue;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            var testSubject = _components.GameplayScreen.TestSubject;
            // The subject's visual Y is used as progress, so the range set earlier must be in the
            // same visual units.
            float value = testSubject.Position.WorldToVisual().Y;

            _levelProgress.Value = value ;
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            foreach (var deathMarkPosition in _deathMarkPositions)
            {
                Renderer.DrawGraphics(_deathMark, deathMarkPosition, Color.White * Alpha);
            }

            Renderer.DrawGraphics(_levelProgressBarIndicator, _levelProgressBarIndicator.Position, Color.White * Alpha);
        }

        public void OnDeactivated()
        {
            // Stored as an array; OnActivated turns it back into a list.
            this.StoreGameplayData("DeathMarkPositions", this._deathMarkPositions.ToArray());
        }

        public void OnActivated()
        {
            // Without stored data, the current list is kept as it is.
            if (this.HasTombstonedData("DeathMarkPositions"))
            {
                this._deathMarkPositions = this.GetTombstoned<Vector2[]>("DeathMarkPositions").ToList();
            }
        }

        internal void Reset()
        {
            DeathMarkPositions.Clear();
        }
    }
}
