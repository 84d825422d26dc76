/*
 * Builds a panel that describes one experiment from its factory's descriptions. The panel holds
 * the hints and goal backgrounds, their labels, the bronze requirement text, and the silver and
 * gold scores, each followed by a small star. It also holds two animation clips. The constructor
 * fetches the shared sprite sheet and the medal font before CreateControls runs, because the
 * builders read them. The goal clip lives in an AnimationsRenderer and the hints clip in its own
 * ClipRenderer. Draw advances both clips at the alpha given through SetAlpha, then draws the hints
 * clip inside a viewport cut to the hints box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Chicken.Textures;
using Jalnonor.Games.Common.UserControls;
using Chicken.Motions;
using Chicken.Experiments;
using Jalnonor.Games.Motions.DataTypes;
using Chicken.Extensions;

namespace Chicken.UserControls
{
  internal class ExperimentDetailsControl : ControlsContainer
  {
    #region Fields

    private readonly Vector2 HintsContainerPos = new Vector2(49, 155);
    private readonly Vector2 GoalContainerPos = new Vector2(75, 403);
    private readonly Vector2 BronzeReqPos = new Vector2(250, 550);
    private readonly Vector2 SilverReqPos = new Vector2(120, 573);
    private readonly Vector2 GoldReqPos = new Vector2(307, 573);
    private readonly Vector2 HintsPos = new Vector2(10, 10);
    /// <summary>
    /// HintsOffset is used twice. It moves the hints viewport's corner inward from the container
    /// corner, and, negated, it becomes the hints clip's draw position, so whatever the clip draws
    /// in the container's first 10 pixels on the left and top is cut off.
    /// </summary>
    private readonly Vector2 HintsOffset = new Vector2(10, 10);
    private GameComponents _components = GameComponents.Instance;
    private readonly Color TextColorBlack = Color.Black;
    private readonly Color TextColorWhite = Color.White;
    private readonly Vector2 GoalOfExperimentOffset = new Vector2(47, 17);
    private AnimationsRenderer _animationsRenderer;
    private ClipRenderer _hintsRenderer;
    private ExperimentFactory _selectedFactory;
    private SpriteFont _fontMedalReq;
    private ISpriteSheet _sheet;
    /// <summary>
    /// _alpha feeds only the two animation renderers in Draw; the child controls keep their own
    /// alpha. It starts at 1 until SetAlpha changes it.
    /// </summary>
    private float _alpha;

    #endregion Fields

    #region Constructors

    public ExperimentDetailsControl(Vector2 pos, Vector2 size, ExperimentFactory fac)
      : base(pos, size)
    {
      this._selectedFactory = fac;
      this._sheet = this._components.AlwaysLoadedScreensGroup.SpriteSheet;
      this._fontMedalReq = this._components.Fonts[EFont.SFCartoonist24];

      this._alpha = 1;
      CreateControls();
    }

    #endregion Constructors

    #region Methods

    private void CreateControls()
    {
      this.CreateBacgkrounds();
      this.CreateBronzeReq();
      this.CreateSilverReq();
      this.CreateGoldReq();
      this.CreateHintsMotion();
      this.CreateGoalMotion();
    }

    private void CreateGoalMotion()
    {
      _animationsRenderer = new AnimationsRenderer();
      //Label
      TextBlock text = new TextBlock(Strings.GoalOfExperiment, _components.Fonts[EFont.SFCartoonist18], Color.Black, 200);
      text.Alpha = 1;
      text.Position = GoalContainerPos + GoalOfExperimentOffset;
      this.AddControl(text);
      //AnimationClip
      string currentPath = "Motions\\Experiments\\" + _selectedFactory.Descriptions.GoalClip.ClipName;
      ClipDescription currentDesc = _selectedFactory.Descriptions.GoalClip;
      var clip = _components.CurrentContentManager.Load<AnimationClip>(currentPath);
      this._animationsRenderer.AddToClipLibrary("goalClip", clip);
      // The goal clip is placed at the goal container plus this control's Position, moved 30
      // pixels down. The value is computed once, here, and this is the only element here whose
      // position adds Position.
      ClipRenderer renderer = this._animationsRenderer.AddActiveClip("goalClip", this.GoalContainerPos + this.Position + new Vector2(0, 30), true, _sheet, "corn_kernel", false);
      // LayerConfigs is optional. When it is present, each entry is applied to the renderer in
      // array order.
      if (currentDesc.LayerConfigs != null)
        for (int i = 0; i < currentDesc.LayerConfigs.Length; i++)
        {
          renderer.ReplaceLayerValue(currentDesc.LayerConfigs[i]);
        }
    }

    private void CreateHintsMotion()
    {
      //Label
      TextBlock text = new TextBlock(Strings.HintsLabel, _components.Fonts[EFont.SFCartoonist18], Color.Black, 200);
      text.Alpha = 1;
      text.Position = this.HintsContainerPos + this.HintsPos;
      this.AddControl(text);
      //AnimationClip
      string currentPath = "Motions\\Experiments\\" + _selectedFactory.Descriptions.HintsClip.ClipName;
      ClipDescription currentDesc = _selectedFactory.Descriptions.HintsClip;
      var clip = _components.CurrentContentManager.Load<AnimationClip>(currentPath);
      _hintsRenderer = new ClipRenderer(clip);
      _hintsRenderer.Loopable = true;
      _hintsRenderer.LoadContent(_sheet, "phone_tilt_frame01");
      // Draw renders this clip with no camera, inside a viewport whose corner is HintsContainerPos
      // + HintsOffset. Drawing at -HintsOffset cancels the offset, so the clip's origin falls on
      // the hints container corner.
      _hintsRenderer.DrawPosition = -HintsOffset;

      if (currentDesc.LayerConfigs != null)
        for (int i = 0; i < currentDesc.LayerConfigs.Length; i++)
        {
          _hintsRenderer.ReplaceLayerValue(currentDesc.LayerConfigs[i]);
        }
    }

    private void CreateBacgkrounds()
    {
      StaticSprite hintsBg = this._sheet.GetSprite("HintsBackground");
      hintsBg.Position = this.HintsContainerPos;
      StaticSprite goalBg = this._sheet.GetSprite("GoalBackground");
      goalBg.Position = this.GoalContainerPos;
      AddControl(hintsBg);
      AddControl(goalBg);
    }

    private void CreateBronzeReq()
    {
      // A null requirement falls back to a fixed text. The result is upper-cased with the
      // invariant culture.
      string bronzeReqText = (this._selectedFactory.Descriptions.BronzeRequirement ?? "Forgot to add bronze requirement").ToUpperInvariant();

      TextBlock reqBronze = new TextBlock(bronzeReqText, this._fontMedalReq, this.TextColorWhite, 320);
      // The text is shrunk to fit its 320-pixel width, and its origin is then centred on the
      // unscaled size, so BronzeReqPos marks the text's centre rather than its corner.
      reqBronze.ScaleToFit(1, false);
      reqBronze.Origin = reqBronze.UnscaledSize / 2;
      reqBronze.Alpha = 1;
      reqBronze.Position = BronzeReqPos;
      AddControl(reqBronze);
    }

    private void CreateSilverReq()
    {
      TextBlock reqSilver = new TextBlock(this._selectedFactory.Descriptions.SilverScore.ToString(), this._fontMedalReq, this.TextColorBlack, 480);
      reqSilver.Alpha = 1;
      reqSilver.Position = this.SilverReqPos;
      AddControl(reqSilver);
      var star2 = this._sheet.GetSprite("star_small");
      star2.Origin = star2.UnscaledSize / 2f;
      // The star sits 30 pixels to the right of the score text, at the text's vertical middle,
      // because the star's origin is centred. For example, a text of size (60, 30) at (120, 573)
      // puts the star's centre at (210, 588).
      star2.Position = this.SilverReqPos + reqSilver.Size * new Vector2(1, 0.5f) + Vector2.UnitX * 30;
      AddControl(star2);
    }

    private void CreateGoldReq()
    {
      TextBlock reqGold = new TextBlock(this._selectedFactory.Descriptions.GoldScore.ToString(), this._fontMedalReq, this.TextColorBlack, 480);
      reqGold.Alpha = 1;
      reqGold.Position = this.GoldReqPos;
      AddControl(reqGold);
      var star2 = this._sheet.GetSprite("star_small");
      star2.Origin = star2.UnscaledSize / 2f;
      // Same layout as the silver star, measured from the gold score text.
      star2.Position = this.GoldReqPos + reqGold.Size * new Vector2(1, 0.5f) + Vector2.UnitX * 30;
      AddControl(star2);
    }

    public override void Draw(GameTime time)
    {
      // Both renderers advance by the seconds since the last frame, at the current _alpha, before
      // anything is drawn.
      float elapsedTime = (float)time.ElapsedGameTime.TotalSeconds;
      _hintsRenderer.Update(elapsedTime, _alpha);
      _animationsRenderer.Update(elapsedTime, _alpha);
      base.Draw(time);
      this._animationsRenderer.Draw();

      // Draw expects an open sprite batch. It ends that batch so the viewport can change, and at
      // the end it opens a new one with the saved camera.
      Renderer.EndBatch();
      var prevViewport = Renderer.Device.Viewport;
      Viewport clipViewport = prevViewport;
      // The viewport corner is the hints container plus HintsOffset, turned into screen space by
      // subtracting the camera position. The size is a fixed 390 by 220, and ClipToScreen then
      // trims the rectangle to the screen.
      clipViewport.X = (int)this.HintsContainerPos.X + (int)HintsOffset.X - (int)Renderer.Camera.Position.X;
      clipViewport.Y = (int)this.HintsContainerPos.Y + (int)HintsOffset.Y - (int)Renderer.Camera.Position.Y;
      clipViewport.Width = 390;
      clipViewport.Height = 220;
      clipViewport = Viewports.ClipToScreen(clipViewport);
      Renderer.Device.Viewport = clipViewport;
      var cam = Renderer.Camera;
      // The hints batch uses NoCamera because the viewport already carries the camera shift. The
      // previous camera is kept in cam for the final BeginBatch.
      Renderer.Camera = Camera.NoCamera;
      Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, RasterizerState.CullNone, null);
      this._hintsRenderer.Draw();
      Renderer.EndBatch();
      // The old viewport is restored before the batch reopens, so later drawing is not clipped to
      // the hints box.
      Renderer.Device.Viewport = prevViewport;
      Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, cam);
    }

    /// <summary>
    /// Fades only the goal and hints animations; the new alpha is applied on the next Draw.
    /// </summary>
    public void SetAlpha(float alpha)
    {
      this._alpha = alpha;
    }

    #endregion Methods
  }
}
