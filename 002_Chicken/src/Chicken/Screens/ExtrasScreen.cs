/*
 * Builds the extras menu: a pop-up that slides in from the right over half a second and holds a
 * background and three buttons. Credits opens the credits screen, feedback opens the phone's email
 * composer, and ringtones opens the ringtones screen. Each button pairs a ScalingGraphics sprite
 * with a rotated text label whose offset is derived from a point in the sprite.
 */
using System;
using Chicken.Screens.Base;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Utils;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;

namespace Chicken.Screens
{
    class ExtrasScreen : SlidingPopUpScreen
    {
        private const int MaxFeedbackMsgLength = 1000;

        public override bool IsNotAvailableInTrial{get { return false; }}

        public ExtrasScreen( ScreenGroupBase group ) : base( group, false )
        {
            TransitionOnTime = TimeSpan.FromSeconds( 0.5f );
            TransitionOffTime = TimeSpan.FromSeconds( 0.5f );
            // The screen starts at x = 480, one full width of the 480-pixel layout to the right.
            // With RandomDirection off, it always enters from there.
            StartPosition = new Vector2( 480, 0 );
            RandomDirection = false;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The background is added first, ahead of the three buttons.
            Controls.Add( SpriteSheet.GetSprite( "ExtrasBackground" ) );

            //Credits
            {
                var spriteCredits = SpriteSheet.GetSprite("CreditsButton");
                var textCredits = new TextBlock(Strings.extras_credits, EFont.CartonSix54, Color.Orange, 80f, 1)
                                      {
                                          Rotation = 0.12f
                                      };
                // The label offset is derived from point (145, 45) in the credits sprite, measured
                // against the sprite centre and half the label height. The label also takes the
                // same 0.12 rotation as the artwork.
                var buttonCredits = new Button(new ScalingGraphics(spriteCredits),
                                               textOffset: Button.OffsetForPointInSprite(new Vector2(145, 45), spriteCredits.Size, spriteCredits.Size / 2, textCredits.Size.Y / 2),
                                               text: textCredits)
                                        {
                                            TopLeft = new Vector2( 120, 63 ),
                                        };

                buttonCredits.Click += creditsBtn_Click;
                Controls.Add(buttonCredits);
            }

            //Feedback
            {
                var spriteFeedback = SpriteSheet.GetSprite("FeedbackButton");
                
                // The scaling origin is the sprite's full size, its bottom-right corner.
                var scaleFeedback = new ScalingGraphics( spriteFeedback,
                    spriteFeedback.Size );

                var textFeedback = new TextBlock( Strings.extras_suggestions, EFont.CartonSix54, Color.DeepSkyBlue, 140f, 1)
                                       {
                                           Rotation = 0.19f,
                                       };

                // Position (480, 800) is the layout's bottom-right corner, so with that origin the
                // feedback sprite is anchored in the screen corner. The label offset (-110, -210)
                // is a literal here.
                var buttonFeedback = new Button(scaleFeedback, textOffset: new Vector2(-110f, -210f), text: textFeedback)
                                         {
                                             Position = new Vector2( 480, 800 ),
                                         };
                buttonFeedback.Click += feedbackBtn_Click;
                Controls.Add(buttonFeedback);
            }

            //Ringtones
            {
                var spriteRingtones = SpriteSheet.GetSprite("RingtonesButton");
                var textRingtones = new TextBlock(Strings.extras_ringtones, EFont.CartonSix54, new Color(236, 251, 110),
                    220f, 1)
                {
                    Rotation = 0f
                };

                // This point serves as both the scaling origin and the label anchor, so the
                // ringtones text sits at the point the button scales around.
                var bottomOrigin = new Vector2( 152, 266 );

                var buttonRingtones = new Button(new ScalingGraphics(spriteRingtones, bottomOrigin),
                    textOffset: Button.OffsetForPointInSprite(bottomOrigin, spriteRingtones.Size, bottomOrigin, textRingtones.Size.Y / 2),
                    text: textRingtones)
                {
                    TopLeft = new Vector2( -30, 800f - spriteRingtones.Size.Y + 30 )
                };

                buttonRingtones.Click += ringtonesBtn_Click;
                Controls.Add(buttonRingtones);
            }
        }

        void ringtonesBtn_Click( Button source )
        {
            // Pushes the ringtones screen from the menu screen group.
            ScreenManager.AddScreen(GameComponents.Instance.MenuScreensGroup[EScreen.Ringtones]);
        }

        void feedbackBtn_Click( Button source )
        {
            // Opens the phone's mail composer with a fixed subject and recipient and an empty
            // body. Nothing is sent until the user acts.
            var emailTask = new EmailComposeTask()
            {
                Subject = "Feedback for Chickens Can't Fly",
                Body = "",
                To = "developer@studio.example"
            };

            emailTask.Show();
        }

        void awardsBtn_Click( Button source )
        {
            ScreenManager.AddScreen( GameComponents.Instance.MenuScreensGroup[EScreen.Credits] );
        }

        /// <summary>
        /// Pushes the credits screen from the menu screen group.
        /// </summary>
        void creditsBtn_Click( Button source )
        {
            ScreenManager.AddScreen( GameComponents.Instance.MenuScreensGroup[EScreen.Credits] );
        }
    }
}
