/*
 * Lists a laboratory's experiment factories as touchable items, using one model and two
 * interchangeable views. ExperimentFactoriesModel copies the factories from the lab's
 * ExperimentFactoriesWithoutHopeless into its own list, and that list's order fixes each item's
 * number and slot. A view is built around a model, and CreateControls must run before any input,
 * update or draw call: it resets per-view state through SetInitialState, then calls CreateFacItem
 * once per factory. Those calls add sprites, labels, sensors or buttons to one ControlsContainer,
 * which then receives all later input, update, draw and alpha calls. The list view stacks numbered
 * rows and tints them while touched, and the grid view places icons three to a row.
 */
using System;
using System.Collections.Generic;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Storage;
using Chicken.Textures;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
    // The Model
    class ExperimentFactoriesModel
    {
        /// <summary>
        /// The lab is handed to the detail screen when an unlocked item is tapped.
        /// </summary>
        private Laboratory _lab;            // next experiment factory will be created based off this
        /// <summary>
        /// The view owns a new list, so adding or removing entries here does not change the lab's
        /// own collection; the views read it for the item count and each item's index.
        /// </summary>
        private List<ExperimentFactory> _factories;  // next factories will be created with these values

        public Laboratory Lab { get { return _lab; } }

        public List<ExperimentFactory> Factories { get { return _factories; } }          // factories in this lab - the list is mutable, but the property is readonly

        public ExperimentFactoriesView View { get; set; }

        /// <summary>
        /// Factories are copied in the order the lab enumerates them, and that order becomes the
        /// 1-based numbering in the list view and the row-major position in the grid view.
        /// </summary>
        public ExperimentFactoriesModel(Laboratory lab)
        {
            _lab = lab;

            _factories = new List<ExperimentFactory>();

            foreach (var factory in _lab.ExperimentFactoriesWithoutHopeless)
            {
                _factories.Add(factory);
            }
        }
    }

    // The Base View
    abstract class ExperimentFactoriesView : IControl
    {
        protected ExperimentFactoriesModel _efm;

        protected ISpriteSheet _sheet;

        protected SpriteFont _font;

        protected Camera _cam;

        protected ControlsContainer _controlsContainer;

        /// <summary>
        /// Base position of the container; the Position setter adds its value to this, so the
        /// container always sits at this point plus the view's offset.
        /// </summary>
        protected Vector2 _controlContainerPos;
        
        /// <summary>
        /// Offset set through Position; ResetPosition sets it back to zero.
        /// </summary>
        private Vector2 _position;

        /// <summary>
        /// Must be assigned before the list view's Update runs, because that reads UserDragging to
        /// suppress the touch tint while the user drags.
        /// </summary>
        public SomethingSlider Slider { get; set; }

        protected readonly Color LockedColor = Color.Gray;
        protected readonly Color TouchingColor = Color.Red;
        protected readonly Color AlmostBlackColor = new Color(16, 16, 16);

        public ExperimentFactoriesView(ExperimentFactoriesModel efm, ISpriteSheet sheet, Camera cam)
        {
            _efm   = efm;
            _sheet = sheet;
            _cam   = cam;

            _font = GameComponents.Instance.Fonts[EFont.SFCartoonist24];
        }

        protected Viewport _viewport;
        /// <summary>
        /// Builds all controls from scratch: a new 480 by 800 container at the origin replaces any
        /// earlier one, and then one item is made per factory in model order. SetInitialState runs
        /// first because it creates the subclass collections that CreateFacItem adds to.
        /// </summary>
        public void CreateControls(Viewport viewport)
        {
            // Kept because items subtract its X and Y from their positions, and the viewport tests
            // check against its bounds.
            _viewport = viewport;

            _controlContainerPos = Vector2.Zero;
            _controlsContainer   = new ControlsContainer(_controlContainerPos, new Vector2(480, 800));

            SetInitialState();

            foreach (var fac in _efm.Factories)
            {
                CreateFacItem(fac);
            }
        }

        /// <summary>
        /// Adds the controls for one factory; implementations find the factory's slot from its
        /// index in the model's list.
        /// </summary>
        protected abstract void CreateFacItem(ExperimentFactory fac);

        /// <summary>
        /// Puts the container back at its base position and zeroes the offset without going through
        /// the Position setter.
        /// </summary>
        public void ResetPosition()
        {
            _controlsContainer.Position = _controlContainerPos;
            _position                   = Vector2.Zero;
        }

        public abstract Vector2 Size { get; }

        public virtual void SetInitialState() { }
        public virtual void HandleInput(InputState input)
        {
            _controlsContainer.HandleInput(input);
        }
        public virtual void Update(GameTime time)
        {
            _controlsContainer.Update(time);
        }
        public virtual void Draw(GameTime time)
        {
            _controlsContainer.Draw(time);
        }

        /// <summary>
        /// Alpha is stored only on the container, so reading or writing it affects all items at
        /// once.
        /// </summary>
        public float Alpha
        {
            get { return _controlsContainer.Alpha; }
            set { _controlsContainer.Alpha = value; }
        }

        public Vector2 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _controlsContainer.Position = _controlContainerPos + value;
            }
        }
    }

    // The List View
    class ExperimentFactoriesListView : ExperimentFactoriesView
    {
        /// <summary>
        /// Gap added below each row's icon height when the list height is accumulated.
        /// </summary>
        private const float ItemSpacing    = 35;
        /// <summary>
        /// Vertical distance between consecutive rows; row i's label sits 85 times i pixels below
        /// the first.
        /// </summary>
        private const float ItemHeightDiff = 85;

        private Vector2 _size;

        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Only unlocked items are entered here, so locked rows never change tint.
        /// </summary>
        private Dictionary<TouchSensor, Label> _itemsToUpdateTouchingState;
        /// <summary>
        /// Stores each label's normal color so Update can restore it after a touch ends.
        /// </summary>
        private Dictionary<Label, Color>       _labelColors;

        public ExperimentFactoriesListView(ExperimentFactoriesModel efm, ISpriteSheet sheet, Camera cam)
            : base(efm, sheet, cam)
        {
            _size = new Vector2(480, 0);
        }

        /// <summary>
        /// Fresh collections are made on each CreateControls call, so a rebuild does not keep
        /// sensors from the earlier container.
        /// </summary>
        public override void SetInitialState()
        {
            base.SetInitialState();

            _itemsToUpdateTouchingState = new Dictionary<TouchSensor, Label>();
            _labelColors                = new Dictionary<Label, Color>();
        }

        protected override void CreateFacItem(ExperimentFactory fac)
        {
            // IndexOf returns the first match, so a factory listed twice gets the earlier slot.
            int index = _efm.Factories.IndexOf(fac);  // the index will be used to place this control on the grid

            var textColor = fac.IsLocked ? LockedColor : AlmostBlackColor;  // the text label represents the state 

            // Looks up a sprite named after the factory plus "Icon" and falls back to the default
            // icon when the sheet has none.
            string facIconName = fac.Name + "Icon";
            StaticSprite facIcon;

            if (!_sheet.TryGetSprite(facIconName, out facIcon)) // label and fac icon have the same name
            {
                 facIcon = _sheet.GetSprite("ExperimentDefaultIcon"); // this experiment doesn't have an icon, give it the default icon
            }
            
            facIcon.Color = textColor;
            facIcon.Scale = new Vector2(0.6f);

            // The text is the 1-based number followed by the title, so index 0 with title T reads
            // "1. T"; a null title gets a fixed fallback text.
            var btnLabel = new Label(_font, 350)
            {
                Text  = (index + 1) + ". " + (fac.Descriptions.Title ?? "Forgot to add this title and it was null. this is the emergency title"),
                Color = textColor,
                Icon  = facIcon
            };

            // The sensor covers the label's width and the icon's height.
            var sensor = new TouchSensor(new Vector2(btnLabel.Size.X, facIcon.Size.Y), _cam, Vector2.Zero,
                ChickenGestureType.Tap);
            
            Vector2 pos = new Vector2(_viewport.X, _viewport.Y);

            // Rows start at (66, 310) and step 85 pixels down, shifted by the viewport origin. The
            // sensor adds the origin back and sits 30 pixels higher, so for index 2 the label is
            // at y 480 minus the viewport Y and the sensor is at y 450.
            btnLabel.Position = new Vector2(66, 310 + ItemHeightDiff*index) - pos;
            sensor.Position   = btnLabel.Position - new Vector2(0, 30) + pos;

            if (!fac.IsLocked) // it's not locked
            {
                // The handler below uses these local copies of the factory and lab.
                var fac1 = fac;
                var l1 = _efm.Lab;
                // when this item is tapped show the experiment screen
                sensor.Tapped += (s, ea) =>
                {
                    // Taps on rows scrolled out of view are ignored.
                    if (IsInViewport(sensor))
                    {
                        _components.Audio.PlayClick();
                        ExperimentDetailedScreen.ShowDescriptionScreen(l1, fac1.Name);
                    }
                };
            }
            
            // Grows the list height by one icon height plus spacing per item; Size later removes
            // the spacing after the last row.
            _size.Y += facIcon.Size.Y + ItemSpacing;

            // A factory with no entry in the user's saved experiments counts as having no medal.
            var medal =
                (EMedalType)(_components.UserTemplate.Experiments.ContainsKey(fac.Name)
                    ? (int)_components.UserTemplate.Experiments[fac.Name].MedalType
                    : (int)EMedalType.None);

            if (medal != EMedalType.None)
            {
                StaticSprite medalBackSprite;

                // Any other medal value falls back to the bronze back.
                switch (medal)
                {
                    case EMedalType.Bronze:
                        medalBackSprite = _sheet.GetSprite("BronzeBack");
                        break;

                    case EMedalType.Silver:
                        medalBackSprite = _sheet.GetSprite("SilverBack");
                        break;

                    case EMedalType.Gold:
                        medalBackSprite = _sheet.GetSprite("GoldBack");
                        break;

                    default:
                        medalBackSprite = _sheet.GetSprite("BronzeBack");
                        break;
                }

                // The medal back takes the icon's position and an origin scaled like the icon, so
                // it lines up with the icon; it is added to the container before the label and
                // sensor.
                medalBackSprite.Position = facIcon.Position;
                medalBackSprite.Origin   = facIcon.Origin * facIcon.Scale;

                _controlsContainer.AddControl(medalBackSprite);
            }

            _controlsContainer.AddControl(btnLabel);
            _controlsContainer.AddControl(sensor);

            if (!fac.IsLocked)
            {
                _itemsToUpdateTouchingState.Add(sensor, btnLabel); // when this sensor touches the label should give feedback
                _labelColors.Add(btnLabel, textColor);  // add the default color so it can be reset
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // try to update the touching tints
            foreach (var sensor in _itemsToUpdateTouchingState.Keys)
            {
                Label label = _itemsToUpdateTouchingState[sensor];

                // Rows outside the viewport are skipped and keep whatever tint they last had.
                if (IsInViewport(sensor))
                {
                    // A row turns red only while a finger is on its sensor and the slider is not
                    // being dragged; otherwise it gets its stored color back.
                    if (sensor.Touching && !Slider.UserDragging)
                    {
                        label.Color = TouchingColor;
                        label.Icon.Color = TouchingColor;
                    }
                    else
                    {
                        label.Color = _labelColors[label];
                        label.Icon.Color = _labelColors[label];
                    }
                }
            }
        }

        public override Vector2 Size
        {
            // Total row height minus the trailing spacing: three rows with 50-pixel icons give 3 ×
            // 85 − 35 = 220.
            get { return _size - new Vector2(0, ItemSpacing); }
        }

        /// <summary>
        /// Offsets the sensor bounds by the negated camera position, so scrolling the camera moves
        /// them, and tests the result (built with -30 as the second argument) against the viewport
        /// bounds.
        /// </summary>
        private bool IsInViewport(TouchSensor t)
        {
            var offset = new Point(-(int) _cam.Position.X, -(int) _cam.Position.Y);

            return t.Bounds(offset, -30).Intersects(_viewport.Bounds);
        }
    }

    // The Grid View
    class ExperimentFactoriesGridView : ExperimentFactoriesView
    {
        private const int NrOfColumns    = 3;
        /// <summary>
        /// Screen position of the first icon before the viewport shift is applied.
        /// </summary>
        private readonly Vector2 GridOffset = new Vector2(80, 280);
        /// <summary>
        /// Added to a button's height per row when the grid height is computed.
        /// </summary>
        private const float ItemSpacing  = 80;

        private Vector2 _size;

        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Holds only unlocked buttons, so Reset leaves locked ones untouched.
        /// </summary>
        private List<Button>              _buttonsToUpdate;
        private Dictionary<Button, Color> _buttonColors;  // we need these 2 collections so we know which buttons to color when touching them and which color to use for normally rendering them

        public ExperimentFactoriesGridView(ExperimentFactoriesModel efm, ISpriteSheet sheet, Camera cam)
            : base(efm, sheet, cam)
        {
            _size = new Vector2(480, 0);
        }

        public override void SetInitialState()
        {
            base.SetInitialState();

            _buttonsToUpdate = new List<Button>();
            _buttonColors    = new Dictionary<Button, Color>();
        }

        protected override void CreateFacItem(ExperimentFactory fac)
        {
            
            string facIconName = fac.Name + "Icon";
            StaticSprite facIcon;
            

            if (!_sheet.TryGetSprite(facIconName, out facIcon)) // label and fac icon have the same name
            {
                 facIcon = _sheet.GetSprite("ExperimentDefaultIcon"); // this experiment doesn't have an icon, give it the default icon
            }

            var textColor = fac.IsLocked ? LockedColor : AlmostBlackColor;

            // Grid icons use a 0.95 scale, larger than the list view's 0.6.
            facIcon.Scale = new Vector2(0.95f);
            facIcon.Color = textColor;

            var btnIcon = new Button(facIcon, null, null, null, Vector2.Zero);

            int index = _efm.Factories.IndexOf(fac);  // the index will be used to place this control on the grid

            // Row is index / 3, and the column comes from the fractional part. For index 4: 4/3 −
            // 1 ≈ 0.333, times 10 ≈ 3.33, truncated to 3, divided by 3 gives column 1. For index 5
            // the same steps give 6 / 3, which is column 2.
            int row      = index / 3; // line
            int column   = (int)(((float)index / 3 - row) * 10) / 3; // column

            // the location with the viewport offset removed
            Vector2 pos = new Vector2(_viewport.X, _viewport.Y);

            // Cells are one icon size plus 25 pixels apart in both directions, measured from
            // GridOffset and shifted by the viewport origin.
            Vector2 screenLocation = GridOffset + new Vector2(column * (facIcon.Size.X + 25), row * (facIcon.Size.Y + 25)) - pos;

            btnIcon.TopLeft           = screenLocation;
            // The sensor origin is shifted by the same viewport offset as the button's top-left.
            btnIcon.Sensor.Origin     -= pos;
            btnIcon.Camera            = _cam;

            var medal =
                (EMedalType)(_components.UserTemplate.Experiments.ContainsKey(fac.Name)
                    ? (int)_components.UserTemplate.Experiments[fac.Name].MedalType
                    : (int)EMedalType.None);

            if (medal != EMedalType.None)
            {
                StaticSprite medalBackSprite;

                switch (medal)
                {
                    case EMedalType.Bronze:
                        medalBackSprite = _sheet.GetSprite("BronzeBack");
                        break;

                    case EMedalType.Silver:
                        medalBackSprite = _sheet.GetSprite("SilverBack");
                        break;

                    case EMedalType.Gold:
                        medalBackSprite = _sheet.GetSprite("GoldBack");
                        break;

                    default:
                        medalBackSprite = _sheet.GetSprite("BronzeBack");
                        break;
                }

                // The medal back sits half a button up and to the left of the icon's position, and
                // its scale of icon size over its own size makes it match the icon's dimensions.
                medalBackSprite.Position = facIcon.Position - btnIcon.Size/2;
                medalBackSprite.Scale    = facIcon.Size/medalBackSprite.Size;

                _controlsContainer.AddControl(medalBackSprite);
            }

            // The height is assigned rather than accumulated, so the last item created sets it:
            // with seven factories the last one is on row 2, giving 2 × (button height + 80).
            _size.Y = (btnIcon.Size.Y + ItemSpacing)*row;

            var fac1 = fac;
            var l1   = _efm.Lab;
            btnIcon.Click += delegate
            {
                // Lock state is checked again when the click happens, and clicks on buttons
                // outside the viewport (tested with a -30 argument) are ignored.
                if (!fac1.IsLocked && btnIcon.IsInViewport(_cam, _viewport, -30))
                {
                    ExperimentDetailedScreen.ShowDescriptionScreen(l1, fac1.Name);
                }
            };

            _controlsContainer.AddControl(btnIcon);

            if (!fac.IsLocked)
            {
                _buttonsToUpdate.Add(btnIcon);     // when this button is touched .Click is true, so we need to check this in order to update the tint 
                _buttonColors.Add(btnIcon, textColor);  // we also need to add the default color so it can be reset
            }
        }

        /// <summary>
        /// Calls Reset on every unlocked button.
        /// </summary>
        public void Reset()
        {
            foreach (var btn in _buttonsToUpdate)
            {
                btn.Reset();
            }
        }

        public override Vector2 Size
        {
            // Unlike the list view, no trailing spacing is subtracted.
            get { return _size; }
        }
    }
}
