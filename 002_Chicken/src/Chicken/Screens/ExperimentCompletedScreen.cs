/*
 * Runs the results sequence shown over a finished experiment: it lays out the results and awards
 * panels, counts the score up while the experiment drives its results animation, and stamps
 * bronze, silver and gold medals as thresholds are passed. Update works as a small state machine:
 * each frame it either advances the experiment's clip and score, counts down a short pause, or
 * waits for the displayed score to catch up to a target. OnShown relies on the score counter that
 * OtherControls creates. The next button loads the menu and then opens either the next
 * experiment's description or the laboratories screen.
 */
using System.Collections.Generic;
using Chicken.Achievements;
using Chicken.Experiments;
using Chicken.Motions;
using Chicken.Screens.Base;
using Chicken.Sounds;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Chicken.Experiments.ResultAnimations;
using System;

namespace Chicken.Screens
{
    class ExperimentCompletedScreen : ExperimentOverlayScreen
    {
        #region Fields

        #region UI Positions
        /// <summary>
        /// Anchor for the results panel; the clip renderer, goal texts, star and score are placed
        /// relative to it, e.g. the star at (50,153)+(320,215) = (370,368).
        /// </summary>
        private readonly Vector2 ResultsContainerPos = new Vector2(50, 153);

        /// <summary>
        /// Offsets of the silver and gold requirement texts from the results panel's corner.
        /// </summary>
        private readonly Vector2 SilverGoalOffset = new Vector2(88, 283);
        private readonly Vector2 GoldGoalOffset = new Vector2(267, 283);

        private readonly Vector2 AwardsContaierPos = new Vector2(73, 491);

        /// <summary>
        /// These label positions are absolute screen coordinates, not offsets from the panel.
        /// </summary>
        private readonly Vector2 ResultsLabelPosition = new Vector2(96, 167);
        private readonly Vector2 ScoreLabelPosition = new Vector2(67, 312);
        private readonly Vector2 AwardsLabelPosition = new Vector2(88, 494);
        /// <summary>
        /// Added to ResultsContainerPos, this puts the score counter at (300,393).
        /// </summary>
        private readonly Vector2 ScoreBottomRightOffest = new Vector2(250, 240);
        private readonly Vector2 StarOffset = new Vector2(320, 215);

        private readonly Vector2 PlaceStickerPos = new Vector2(27, 32);
        #endregion

        /// <summary>
        /// Medals already given during this showing, keyed by medal name; GiveMedal checks it so
        /// each medal plays once, and OnShown empties it.
        /// </summary>
        private Dictionary<string, ClipRenderer> medalClips = new Dictionary<string, ClipRenderer>();
        private ResultsScoreCounter _scoreDisplay;
        private StaticSprite _star;

        /// <summary>
        /// Pause state: while set, Update only counts _pauseTime down and the score counter stays
        /// paused.
        /// </summary>
        private bool _isPausedForEffect;
        private float _pauseTime;
        /// <summary>
        /// Wait state: while set, the experiment's clip is not advanced until the displayed score
        /// reaches _scoreWaitTarget.
        /// </summary>
        private bool _isWaitingForScore;
        private int _scoreWaitTarget;
        #endregion // Fields

        #region Helpers

        /// <summary>
        /// Holds the results animation until the counter's value reaches target;
        /// UpdateWaitingforScore clears the flag.
        /// </summary>
        private void WaitForScore(int target)
        {
            _isWaitingForScore = true;
            _scoreWaitTarget = target;
        }

        private void UpdateWaitingforScore()
        {
            if (_scoreDisplay.Value >= _scoreWaitTarget)
                _isWaitingForScore = false;
        }

        /// <summary>
        /// Freezes the score counter for the given seconds; calling it again while already paused
        /// restarts the countdown from the new value.
        /// </summary>
        private void PauseForEffect(float seconds)
        {
            _pauseTime = seconds;
            _isPausedForEffect = true;
            _scoreDisplay.Pause();
        }

        /// <summary>
        /// Counts down by frame time and resumes the counter once the time drops below zero; with
        /// 0.5 and frames of 0.2 s it goes 0.3, 0.1, -0.1 and resumes on the third frame.
        /// </summary>
        private void UpdatePause(float elapsedSeconds)
        {
            _pauseTime -= elapsedSeconds;
            if (_pauseTime < 0)
            {
                _isPausedForEffect = false;
                _scoreDisplay.UnPause();
            }
        }

        protected override bool IsPauseScreen
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region Initialization

        public ExperimentCompletedScreen(ScreenGroupBase group)
            : base(group)
        {
        }

        /// <summary>
        /// Clears what a previous showing left, so medals and score start over, runs the
        /// achievement checks for the finished experiment's laboratory, then lets the base class
        /// finish showing.
        /// </summary>
        public override void OnShown()
        {
            _animationsRenderer.ClearNonLoopingClips();
            medalClips.Clear();
            _scoreDisplay.Reset();

            AchievementsTracker.CheckChickensCantFly();
            AchievementsTracker.CheckLabCompletionAchievementsProgress(_experiment.Laboratory);
            AchievementsTracker.CheckAllGoldInNonTutorialLaboratory(_experiment.Laboratory);

            base.OnShown();
        }

        /// <summary>
        /// Builds the controls on top of the base list and keeps references to the star and score
        /// counter for Update; it also registers the medal clips that GiveMedal plays.
        /// </summary>
        protected override IEnumerable<IControl> OtherControls()
        {
            SpriteFont font = _components.Fonts[EFont.SFCartoonist24];
            List<IControl> list = base.OtherControls().ToList();

            // The experiment's results animation is drawn 25 by 50 px inside the results panel.
            _clipRenderer.DrawPosition = ResultsContainerPos + new Vector2(25, 50);

            StaticSprite sprite = SpriteSheet.GetSprite("results_box");
            sprite.Position = ResultsContainerPos;
            // Panel sprites are inserted at index 0, so they come before every control from the
            // base list; the awards box, inserted later, ends up first.
            list.Insert(0, sprite);

            _tbSilverReq.Position = ResultsContainerPos + SilverGoalOffset;
            _tbGoldReq.Position = ResultsContainerPos + GoldGoalOffset;

            TextBlock resultsLabel = new TextBlock(Strings.Results.ToUpperInvariant(), font, Color.Black, 480, substringLength: false);
            resultsLabel.Position = ResultsLabelPosition;
            list.Add(resultsLabel);
            TextBlock scoreLabel = new TextBlock(Strings.Score.ToUpperInvariant(), font, Color.Black, 480, substringLength: false);
            scoreLabel.Position = ScoreLabelPosition;
            list.Add(scoreLabel);
            TextBlock awardsLabel = new TextBlock((Strings.Awards + ":").ToUpperInvariant(), font, Color.Black, 480, substringLength: false);
            awardsLabel.Position = AwardsLabelPosition;
            list.Add(awardsLabel);

            StaticSprite awardsSprite = SpriteSheet.GetSprite("awards_box");
            awardsSprite.Position = AwardsContaierPos;
            list.Insert(0, awardsSprite);

            #region Next Button
            StaticSprite nextUppSprite = SpriteSheet.GetSprite("NextExperiment");
            Button btnNext = new Button(nextUppSprite, textColor: ButtonTextColor,
                                        textOffset: ButtonTextOffset, textFont: EFont.SFCartoonist18,
                                        touchSensor: default(TouchSensor), text: Strings.NextExperiment.ToUpperInvariant());
            btnNext.TopLeft = ButtonLowerRightPos(btnNext);
            btnNext.Click += btnNext_Click;
            list.Add(btnNext);
            #endregion
            #region Place up the Star sticker
            var placeStickerTb = new TextBlock(Strings.PlaceSticker, _components.Fonts[EFont.SFCartoonist18], Color.Black, 76, 1, false);
            placeStickerTb.Position = PlaceStickerPos;
            list.Add(placeStickerTb);
            #endregion
            #region Score
            _star = SpriteSheet.GetSprite("star_glow_large");
            _star.Position = ResultsContainerPos + StarOffset;
            // Origin at half the sprite's size, so the scale and rotation set each frame in Update
            // act around its middle.
            _star.Origin = _star.Size * 0.5f;
            list.Add(_star);
            _scoreDisplay = new ResultsScoreCounter(_components.Fonts[EFont.CartonSix54], 0, 0.5f, Color.White);
            _scoreDisplay.Position = ResultsContainerPos + ScoreBottomRightOffest;
            list.Add(_scoreDisplay);
            #endregion

            // Registers the bronze, silver and gold clips under the names GiveMedal builds with
            // the award_ prefix.
            LoadMedalClips();

            return list;
        }

        /// <summary>
        /// Loads the three medal animations from content into the renderer's library; they play
        /// only when GiveMedal activates them.
        /// </summary>
        protected void LoadMedalClips()
        {
            _animationsRenderer.AddToClipLibrary("award_bronze", _components.CurrentContentManager.Load<AnimationClip>(@"Motions\UI\give_medal_bronze"));
            _animationsRenderer.AddToClipLibrary("award_silver", _components.CurrentContentManager.Load<AnimationClip>(@"Motions\UI\give_medal_silver"));
            _animationsRenderer.AddToClipLibrary("award_gold", _components.CurrentContentManager.Load<AnimationClip>(@"Motions\UI\give_medal_gold"));
        }
        #endregion // Initialization
        #region Update and Draw

        /// <summary>
        /// Runs inside the loading screen: loads the main menu, disposes the experiment, then
        /// queues the menu screens for what comes next. If the finished experiment is not the last
        /// in its lab, it pushes the laboratories and campaign screens, with the campaign on this
        /// lab's page, and shows the next experiment's description; otherwise it pushes the
        /// laboratories screen, pointing it at the next lab unless NextLabName set its out flag.
        /// </summary>
        private void btnNext_Click(Button source)
        {
            InGameLoadingScreen.StartLoading(() =>
            {
                InGameLoadingScreen.LoadMainMenu();
                DisposeExperiment();

                bool isLast;
                bool nextIsNinjaLabFirstExperiment;
                Laboratory curentLab = GameComponents.Instance.GameplayScreen.Experiment.Laboratory;
                int currentIndex = CurrentExperimentIndex(curentLab, out isLast);
                int nextExperimentIndex = isLast ? 0 : currentIndex + 1;
                #region Play next experiment inside lab or proceed to next lab
                if (!isLast)
                {
                    _components.ScreenManager.AddScreen(_components.MenuScreensGroup[EScreen.Laboratories]);
                    CampaignScreen campanaScreen = _components.MenuScreensGroup.GetScreen<CampaignScreen>(EScreen.Campaign);
                    campanaScreen.SelectPage(curentLab.Id);
                    _components.ScreenManager.AddScreen(campanaScreen);

                    // The index is into the list without hopeless experiments, the same list
                    // CurrentExperimentIndex searched, so the positions line up.
                    ExperimentFactory nextExperimentFacrtory = curentLab.ExperimentFactoriesWithoutHopeless[nextExperimentIndex];
                    ExperimentDetailedScreen.ShowDescriptionScreen(curentLab, nextExperimentFacrtory.Name);
                }
                else
                {
                    ELaboratoryName nextLabName = NextLabName(curentLab.Id, out nextIsNinjaLabFirstExperiment);
                    LaboratoriesScreen labsScreen =
                        _components.MenuScreensGroup.GetScreen<LaboratoriesScreen>(EScreen.Laboratories);
                    if (!nextIsNinjaLabFirstExperiment)
                    {
                        labsScreen.SetNewLabToShow(_components.Campaign.LabByName(nextLabName).Id);
                    }
                    _components.ScreenManager.AddScreen(labsScreen);
                }
                #endregion
            }, new Color(255, 36, 39), "Loading", "Empty", GameplayOverlayScreen.TransitionToMenuAction,
            loadingBackground: LoadingBackground(), textPosY: 650f);
        }

        /// <summary>
        /// Finds the lab after name in the campaign order. Trial, a lab not in the list, and the
        /// lab at the cut-off all give back name with isLastLab true. The cut-off depends on
        /// whether the user template holds a Ninja lab: with it the last entry counts as last,
        /// without it the second-to-last does. With 5 labs and no Ninja entry, index 2 returns
        /// index 3's id, and index 3 returns name with isLastLab true.
        /// </summary>
        private ELaboratoryName NextLabName(ELaboratoryName name, out bool isLastLab)
        {
            if (name == ELaboratoryName.Trial)
            {
                isLastLab = true;
                return ELaboratoryName.Trial;
            }

            List<Laboratory> labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment = _components.Campaign.Laboratories;
            bool ninjaExperimentsMustBeExecutedLater = _components.UserTemplate.Laboratories.ContainsKey(ELaboratoryName.Ninja);
            for (int i = 0; i < labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment.Count; i++)
            {
                Laboratory currentLab = labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment[i];
                if (currentLab.Id == name)
                {
                    isLastLab = i == labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment.Count - 1 && ninjaExperimentsMustBeExecutedLater ||
                                i == labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment.Count - 2 && !ninjaExperimentsMustBeExecutedLater;
                    if (isLastLab)
                        return name;

                    // Fails only for the final entry when the user template has no Ninja lab,
                    // which then falls through to the last-lab result.
                    if (i + 1 < labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment.Count)
                        return labsOrderedInTheCampaignWithoutNinjaLendFirstExperiment[i + 1].Id;

                    isLastLab = true;
                    return name;
                }
            }
            isLastLab = true;
            return name;
        }

        /// <summary>
        /// Locates the running experiment in the lab's list by name. If none matches, IndexOf
        /// receives null and returns -1 when the list holds no null entry, so isLast is false for a
        /// nonempty list and the caller moves on to index 0; for an empty list -1 equals Count - 1
        /// and isLast becomes true.
        /// </summary>
        private int CurrentExperimentIndex(Laboratory lab, out bool isLast)
        {
            isLast = false;
            List<ExperimentFactory> factoriesInLab = lab.ExperimentFactoriesWithoutHopeless;
            var curentExperimentName = _components.GameplayScreen.ExperimentFactory.Name;
            ExperimentFactory curentFactory = factoriesInLab.FirstOrDefault(x => x.Name == curentExperimentName);

            int index = factoriesInLab.IndexOf(curentFactory);
            isLast = index == factoriesInLab.Count - 1;
            return index;
        }

        /// <summary>
        /// The first time a medal is asked for in this showing, starts its award clip, plays the
        /// stamp sound and returns true; later calls do nothing and return false. Callers use the
        /// true result to pause or wait only once per medal.
        /// </summary>
        public bool GiveMedal(string medal)
        {
            if (!medalClips.ContainsKey(medal))
            {
                // The clip name is award_ plus the medal, matching the names LoadMedalClips
                // registered.
                ClipRenderer r = _animationsRenderer.AddActiveClip(@"award_" + medal, Vector2.Zero, false,
                                                                   _components.AlwaysLoadedScreensGroup.SpriteSheet,
                                                                   medal);
                medalClips.Add(medal, r);
                _components.Audio.Ui.PlaySound(UiSounds.GoodStamp);
                return true;
            }
            return false;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once the screen is leaving, nothing below runs, so no counting, medals or sounds
            // happen while it transitions off.
            if (TransitionPosition > 0 && ScreenState == ScreenState.TransitionOff)
                return;

            #region Update animation and score
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // After tombstoning, the results animation is set up again on the clip renderer before
            // it is advanced.
            if (_wasTombstoned)
            {
                _experiment.InitResultsAnimationClip(_clipRenderer);
                _wasTombstoned = false;
            }

            // Normal step: the experiment advances its clip and reports how many goal points are
            // reached, along with a duration in seconds.
            if ((!_isPausedForEffect) && (!_isWaitingForScore))
            {
                float seconds;
                // Kept so the ReachedResult case can tell the frame on which the state has just
                // left ReachedGoal.
                var lastState = _experiment.ResultState;
                int goalPointsAchieved = _experiment.UpdateClipRenderer(_clipRenderer, elapsedSeconds, out seconds);
                switch (_experiment.ResultState)
                {
                    case ResultCountState.Counting:
                        // Score follows goal points times point value: with value 10 and 5 points
                        // it passes 50 and 51 with the reported seconds. Math.Max keeps the first
                        // value from going below zero.
                        _scoreDisplay.ForceUpdateValue(Math.Max(0, _experiment.ValueOfOneGoalPoint * goalPointsAchieved),
                                                       _experiment.ValueOfOneGoalPoint * goalPointsAchieved + 1, seconds);
                        break;
                    case ResultCountState.ReachedGoal:
                        _scoreDisplay.ForceUpdateValue(Math.Max(0, _experiment.ValueOfOneGoalPoint * goalPointsAchieved),
                                                       _experiment.ValueOfOneGoalPoint * goalPointsAchieved + 1, seconds);
                        // Bronze is given once on reaching the goal; the clip then waits until the
                        // counter shows the goal score before moving on.
                        if (GiveMedal("bronze"))
                        {
                            WaitForScore(_experiment.ValueOfOneGoalPoint * goalPointsAchieved);
                        }
                        break;
                    case ResultCountState.ReachedResult:
                        // Only on the frame the state changes from ReachedGoal does the counter
                        // get the final score as its target; a final score more than 100 above the
                        // goal score, e.g. 200 against 50, stretches the count to 3 seconds.
                        if (lastState == ResultCountState.ReachedGoal)
                        {
                            _scoreDisplay.UpdateTarget(_experiment.FinalScore);
                            if (_experiment.FinalScore > _experiment.ValueOfOneGoalPoint * goalPointsAchieved + 100)
                                _scoreDisplay.UpdateDuration(3f);
                        }
                        break;
                }
            }
            else
            {
                // While paused, only the pause timer runs; while waiting, once the score reaches
                // its target the counter is paused for half a second and given a scale boost.
                if (_isPausedForEffect)
                    UpdatePause(elapsedSeconds);
                else
                {
                    UpdateWaitingforScore();
                    if (!_isWaitingForScore)
                    {
                        PauseForEffect(0.5f);
                        _scoreDisplay.StartScaleBoost(3, 1, 3);
                    }
                }
            }

            #region Medal
            // Silver and gold are checked every frame against the displayed value, even during a
            // pause or wait; GiveMedal's first-time result makes each trigger a pause and boost
            // once. A medal given during a pause restarts it at 0.5 s.
            if ((_scoreDisplay.Value >= _experiment.Factory.Descriptions.SilverScore) && GiveMedal("silver"))
            {
                PauseForEffect(0.5f);
                _scoreDisplay.StartScaleBoost(3, 1, 3);
            }
            if ((_scoreDisplay.Value >= _experiment.Factory.Descriptions.GoldScore) && GiveMedal("gold"))
            {
                PauseForEffect(0.5f);
                _scoreDisplay.StartScaleBoost(3, 1, 3);
            }
            #endregion
            #endregion
            // The animation renderer, which plays the medal clips, keeps running through pauses
            // and waits.
            _animationsRenderer.Update((float)gameTime.ElapsedGameTime.TotalSeconds, TransitionAlpha);
            // The star follows the counter's scale, so boosts grow it too, and it rocks by up to
            // 0.1 radians with a period of about 3.14 seconds.
            _star.Scale = _scoreDisplay.Scale * Vector2.One;
            _star.Rotation = 0.1f * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 2);
        }


        #endregion // Update and Draw
    }
}
