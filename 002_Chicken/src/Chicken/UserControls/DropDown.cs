/*
 * Shows a button whose image is the sprite for the current choice. Clicking it, unless it is
 * disabled, opens a SelectionContainer as an overlay. When the container reports a change, the
 * button's image is swapped and the change is passed on through SelectionChanged. Each value gets
 * its own copy of its sprite tinted with the button colour, kept apart from the toggle sprites in
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Screens;
using Chicken.UserControls.FancyButtons;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;

namespace Chicken.UserControls
{
    public class DropDown<T> : PanelBase
    {
        private SelectionContainer<T> _selectionContainer;
        private Dictionary<T, StaticSprite> _sprites;
        private Button _button;
        private bool _isDisabled;

        public event EventHandler<SingleSelectionChangedEventArgs<T>> SelectionChanged;

        public DropDown(SelectionContainer<T>.Data[] data, ISpriteSheet sheet, Color selectedTint, Color idleTint, Color btnTint, IControl bg, string text = null)
        {
            List<ToggleSprite<T>> toggleSprites = SelectionContainer<T>.CreateToggleSprites(sheet, data, selectedTint, idleTint);
            _selectionContainer = new SelectionContainer<T>(toggleSprites, bg);
            _selectionContainer.SelectionChanged += OnSelectionChanged;

            // Values must be distinct, since adding a duplicate key throws.
            _sprites = new Dictionary<T, StaticSprite>(data.Length);
            foreach (var d in data)
            {
                StaticSprite ss = sheet.GetSprite(d.SpriteKey);
                ss.Color = btnTint;
                _sprites.Add(d.Value, ss);
            }

            // The button does not exist yet at this point, so the first value is selected without
            // updating it.
            ForceSelection(data[0].Value, false, false);
            // A TextBlock is created only when text is given.
            _button = new Button(new ScalingGraphics(_sprites.Values.First()), null, text != null ? new TextBlock(text, EFont.SFCartoonist18, Color.Black) : null, scaleChange: .1f, pressMoveY: .2f);
            _button.Click += Button_Click;
            AddControl(_button);
        }

        public bool IsDisabled
        {
            set
            {
                _isDisabled = value;
                // A disabled dropdown hides its text by making it transparent instead of removing
                // it.
                if (_button.Text != null)
                    _button.Text.Color = _isDisabled ? Color.Transparent : Color.Black;
            }
            get { return _isDisabled; }
        }

        public override Vector2 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;
                _button.Position = value;
            }
        }

        public T Selection { get { return _selectionContainer.Selection; } }

        public void ForceSelection(T selection, bool triggerEvent)
        {
            ForceSelection(selection, triggerEvent, true);
        }

        private void ForceSelection(T selection, bool triggerEvent, bool updateButton)
        {
            _selectionContainer.ForceSelection(selection, triggerEvent);
            // When triggerEvent is true, updating the button is left to OnSelectionChanged, which
            // handles the container's event.
            if (!triggerEvent)
            {
                if (updateButton)
                    UpdateButton(selection);
            }
        }

        private void Button_Click(Button source)
        {
            if (IsDisabled)
                return;

            OverlayScreen.OpenOverlay(_selectionContainer);
        }

        private void OnSelectionChanged(object sender, SingleSelectionChangedEventArgs<T> args)
        {
            UpdateButton(args.NewSelection);
            if (SelectionChanged != null)
                SelectionChanged(this, args);
        }

        private void UpdateButton(T selection)
        {
            // Throws if the selection was not among the values given to the constructor.
            var newSprite = _sprites[selection];
            _button.Foreground.Graphics = newSprite;
        }
    }
}
