/*
 * Shows the life count beside a heart and, when the test subject enters a PillowLanding state,
 * grants a percentage score bonus and, with more than one life, plays an animated bonus clip.
 * LoadContent must run before Reset, Update or Draw, since it loads the sprites and the clip and
 * subscribes to the subject's state changes. The bonus flag is false after LoadContent and after
 * Reset, is set by the state-change handler, and gates both updating and drawing the clip.
 */
using System;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Common.Rendering;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Chicken.Motions;
using Microsoft.Xna.Framework.Media;
using Chicken.States.Special;
using Chicken.Player;

namespace Chicken.HUD
{
    public class LivesViewer : ControlBase
    {
        #region Variables
        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Gates the bonus clip. InitTransitions sets it false, so after LoadContent it stays off
        /// until a PillowLanding with more than one life.
        /// </summary>
        private bool _giveBonusPointsOnRemainingLives = true;

        private readonly Color TextColor = new Color(255, 245, 148);
        private StaticSprite _heart;
        private FosufidSpriteFont _nrOfLives;
        private ClipRenderer _livesBonusClip;

        private Transition1D _scaleTransition;
        private Transition2D _heartPositionTransition;
        private Transition2D _nrLivePositionTransition;
        private Transition2D _bonusPositionTranstion;
        private Transition2D _arrowPositionTransition;

        private bool _triggeredBonusClip = false;
        private ISpriteSheet _controlsSpriteSheet;

        private readonly float InitialScale = 1;
		private readonly float FinalScale = 2;
		/// <summary>
		/// Seconds spread evenly across the lives in the PillowLanding handler.
		/// </summary>
		private readonly float TotalCountTime = 3;
        private float _stepPerCountItem;
        private float _elapsedTimePerCount;
        
        /// <summary>
        /// Pixel positions; the heart and the count start at the same top-right spot.
        /// </summary>
        private static readonly Vector2 NbOfLivesInitialPos = new Vector2(440, 33);
        private static readonly Vector2 HeartInitialPos = new Vector2(440, 33);
        private static readonly Vector2 HeartFinalPos = new Vector2(142, 483);
        private static readonly Vector2 BonusInitialPos = new Vector2(-300, 300);
        private static readonly Vector2 BonusFinalPos = new Vector2(260, 300);
        private static readonly Vector2 ArrowInitialPos = new Vector2(500, 480);
        private static readonly Vector2 ArrowFinalPos = new Vector2(260, 480);
	    private int _nrOfLivesOnPillowsReached;
        private int _scoreOnPillowsReached;

        #endregion
        #region Initialization
        public void LoadContent(ISpriteSheet sheet)
        {
            _controlsSpriteSheet = sheet;
            _heart = sheet.GetSprite("lives_heart");
            _heart.Origin = 0.5f * _heart.UnscaledSize;

            _nrOfLives = new FosufidSpriteFont(EFont.HashuFontLarger, "1", TextColor, true, Vector2.Zero, 1, 1.7f, 1 , 1, TimeSpan.FromSeconds(0.30));
            _nrOfLives.Position = NbOfLivesInitialPos;
            _heart.Position = HeartInitialPos;
            
            InitTransitions();

           AnimationClip clip;
           clip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\UI\bonuslives");

           _livesBonusClip = new ClipRenderer(clip);
           _livesBonusClip.LoadContent(sheet, ""); 

		   // Ties the handler to the subject present at load time; each LoadContent call adds
		   // another subscription.
		   _components.GameplayScreen.TestSubject.StateChanged += TestSubject_StateChanged;
        }

		/// <summary>
		/// On PillowLanding it grants 10% of the current score per remaining life: 3 lives with a
		/// score of 1200 give 30%, and 1200 * 30 / 100 = 360 points, with the multiplication done
		/// before the integer division. The score bonus is granted for any life count, but the clip
		/// texts and the display flag are set only with more than one life.
		/// </summary>
		void TestSubject_StateChanged(object sender, StateChangedEventArgs e)
		{
			if (e.NewState is PillowLanding)
			{
				_nrOfLivesOnPillowsReached = _components.GameplayScreen.TestSubject.NumberOfLives;
                _scoreOnPillowsReached = _components.GameplayScreen.ScoreKeeper.Score;
				// With 4 lives each count step is 0.75 s; with zero lives the float division gives
				// infinity instead of throwing.
				_stepPerCountItem = TotalCountTime / _components.GameplayScreen.TestSubject.NumberOfLives;
				_elapsedTimePerCount = _stepPerCountItem;

			    int percentage = 10 * _nrOfLivesOnPillowsReached;
                int score = _components.GameplayScreen.ScoreKeeper.Score * percentage / 100;
			    _components.GameplayScreen.ScoreKeeper.GiveBonusScore(score, true);

				if (_nrOfLivesOnPillowsReached > 1)
				{
					_giveBonusPointsOnRemainingLives = true;
					_triggeredBonusClip = false;
					 _livesBonusClip.ReplaceText("percentage_counter", "+" + percentage + "%");
					 _livesBonusClip.ReplaceText("lives_counter", _components.GameplayScreen.TestSubject.NumberOfLives.ToString());
					 _livesBonusClip.ReplaceText("bonus_text", Strings.Bonus);
				}
			}
		}

        /// <summary>
        /// Builds the one-second transitions and also switches the bonus display off, which is why
        /// both LoadContent and Reset leave it hidden.
        /// </summary>
        private void InitTransitions()
        {
            _giveBonusPointsOnRemainingLives = false;

            TimeSpan totalTime = TimeSpan.FromSeconds(1);

            _scaleTransition =
               new Transition1D(InitialScale, FinalScale, totalTime);

            _heartPositionTransition =
                new Transition2D(HeartInitialPos, HeartFinalPos, totalTime);

            _nrLivePositionTransition =
               new Transition2D(NbOfLivesInitialPos, HeartFinalPos, totalTime);

            _bonusPositionTranstion =
                new Transition2D(BonusInitialPos, BonusFinalPos, totalTime);

            _arrowPositionTransition =
                new Transition2D(ArrowInitialPos, ArrowFinalPos, totalTime);
        }

        /// <summary>
        /// Restores the heart and the count to their start position and scale, clears the pillow
        /// snapshot, rebuilds the transitions and rewinds the bonus clip. It reads the subject's
        /// current lives, so the gameplay screen's test subject must already exist.
        /// </summary>
        public void Reset()
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            TestSubject ts = screen.TestSubject;

            _nrOfLives.SetNewText(ts.NumberOfLives.ToString(), _heart.Size.X * 0.7f);
            _nrOfLives.Position = NbOfLivesInitialPos;
            _heart.Position = HeartInitialPos;
           
            _nrOfLives.InternalScale = 1;
            _heart.Scale = new Vector2(1);

			_nrOfLivesOnPillowsReached = 0;
			_scoreOnPillowsReached = 0;

           InitTransitions();

           _livesBonusClip.Reset(_livesBonusClip.Clip);
        }


        /// <summary>
        /// Shows "lives/max" when the experiment caps lives, so 3 lives with a maximum of 5 give
        /// "3/5"; a maximum of zero or less shows just "3".
        /// </summary>
        public void UpdateLives(int nrOfLives)
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            int maxLives = screen.Experiment.MaxLives;
            string livesString;
            if (maxLives > 0)
            {                
                livesString = nrOfLives.ToString() + "/" + maxLives.ToString();                                   
            }
            else
            {
                livesString = nrOfLives.ToString();
            }

            _nrOfLives.SetNewText(livesString, _heart.Size.X * 0.6f);
            _nrOfLives.ReinitializeTransitions();
        }

        #endregion
        #region Update and Draw
        public override void Update(GameTime gameTime)
        {
            _nrOfLives.Update(gameTime);

            // The lives check is repeated every frame, so the clip stops updating and drawing once
            // lives fall to one or fewer.
            if (_giveBonusPointsOnRemainingLives && _components.GameplayScreen.TestSubject.NumberOfLives > 1)
            {
                if (!_triggeredBonusClip)
                {
                    _triggeredBonusClip = true;
                }
                
                _livesBonusClip.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                _livesBonusClip.DrawPosition = Vector2.Zero;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            _heart.Draw(gameTime);
            _nrOfLives.Draw(gameTime);

            if (_giveBonusPointsOnRemainingLives && _components.GameplayScreen.TestSubject.NumberOfLives > 1)
            {
                _livesBonusClip.Draw();
            }
        }
        #endregion
    }
}
