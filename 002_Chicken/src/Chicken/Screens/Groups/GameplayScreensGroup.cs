/*
 * Groups the gameplay screen with its endless, CotW and experiment pause, fail and complete
 * overlays, and gives them one sprite sheet loaded from the gameplay common path. LoadScreens
 * always loads the gameplay screen. It loads the overlay screens only when the gameplay screen's
 * experiment factory is not a challenge factory. A flag turns repeat calls into no-ops. The
 * loading screen's gameplay loader calls LoadScreens after it loads shared data and sets the
 * experiment data, which the factory check relies on.
 */
using System.Linq;
using Chicken.Experiments;
using Chicken.Screens.Base;
using Chicken.Textures;
using Microsoft.Xna.Framework.Content;

namespace Chicken.Screens.Groups
{
    public class GameplayScreensGroup : ScreenGroupBase
    {
        private SpriteSheet _spriteSheet;
        /// <summary>
        /// Every screen of this group except Gameplay, so this list decides which overlays load
        /// outside challenges.
        /// </summary>
        readonly EScreen[] NoneChallengeOverlayScreens = new[] { EScreen.EndlessFailed, EScreen.EndlessPaused, EScreen.CotWFailed,
            EScreen.CotWPaused, EScreen.ExperimentCompleted, EScreen.ExperimentFailed, EScreen.ExperimentPaused };

        public GameplayScreensGroup(ContentManager cm) : base(cm, new EScreen[] { EScreen.Gameplay, EScreen.EndlessFailed,
                EScreen.EndlessPaused, EScreen.CotWFailed, EScreen.CotWPaused, EScreen.ExperimentCompleted, 
                EScreen.ExperimentFailed, EScreen.ExperimentPaused
            })
        { }

        #region IScreenGroupResourceManager
        public override ISpriteSheet SpriteSheet
        {
            get { return _spriteSheet; }
        }

        protected override void LoadSharedContent()
        {
            _spriteSheet = new SpriteSheet();
            _spriteSheet.LoadContent(@"SpriteSheets/GameplayCommon");
        }

        protected override void UnloadSharedContent()
        {
        }
        #endregion
        public override void LoadScreens()
        {
            if (_loadedScreens)
                return;
            _screens[EScreen.Gameplay].LoadContent();

            // Under a challenge factory none of these overlays gets content, so only Gameplay is
            // loaded.
            if (!(GameComponents.Instance.GameplayScreen.ExperimentFactory is ChallengeExperimentFactory))
                foreach (EScreen eScreen in _screens.Keys)
                {
                    if (NoneChallengeOverlayScreens.Contains(eScreen))
                        _screens[eScreen].LoadContent();
                }
            _loadedScreens = true;
        }
    }
}
