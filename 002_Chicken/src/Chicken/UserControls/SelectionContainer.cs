/*
 * Groups toggle sprites into a radio-button style choice, where choosing one sprite turns off the
 * one chosen before and Selection holds the chosen value. Each sprite gets a tap sensor over its
 * area. A tap, or ForceSelection with a value, goes through ToggleSprite, which swaps the active
 * sprite and can raise SelectionChanged with the old and new values. CreateToggleSprites builds
 * the sprite list from sprite sheet keys, tints and positions.
 */
namespace Chicken.UserControls
{
    using Jalnonor.Games.Common.Rendering;
    using Jalnonor.Games.Common.UserControls;
    using Microsoft.Xna.Framework;

    // http://en.wikipedia.org/wiki/Radio_button

    public class SelectionContainer<T> : PanelBase
    {
        /// <summary>
        /// Describes one option: its value, the sprite sheet key for its picture and its position.
        /// </summary>
        public class Data 
        {
            public T Value { get; protected set; }
            public string SpriteKey { get; protected set; }
            public Vector2 Position { get; protected set; }

            public Data(T value, string key, Vector2 pos)
            {
                this.Value = value;
                this.SpriteKey = key;
                this.Position = pos;
            }
        }

        /// <summary>
        /// Builds one toggle sprite per entry, in data order. The sprite for each key is fetched
        /// twice, and one copy is tinted for each state.
        /// </summary>
        public static System.Collections.Generic.List<ToggleSprite<T>> CreateToggleSprites(
            Chicken.Textures.ISpriteSheet sheet, Data[] data, 
            Color activeTint, Color inactiveTint) {
            var list = new System.Collections.Generic.List<ToggleSprite<T>>();

            for (int i = 0; i < data.Length; i++) 
            {
                StaticSprite inactive = sheet.GetSprite(data[i].SpriteKey);
                StaticSprite active = sheet.GetSprite(data[i].SpriteKey);
                active.Color = activeTint;
                inactive.Color = inactiveTint;
                ToggleSprite<T> sprite = new ToggleSprite<T>(inactive, active, data[i].Value);
                sprite.Position = data[i].Position;
                list.Add(sprite);
            
            }

            return list;
        
        }

        private System.Collections.Generic.IList<ToggleSprite<T>> _toggleSprites;
        public event System.EventHandler<SingleSelectionChangedEventArgs<T>> SelectionChanged;

        /// <summary>
        /// Stays default(T) until a sprite is selected for the first time.
        /// </summary>
        public T Selection { get; protected set; }

        public SelectionContainer(System.Collections.Generic.IList<ToggleSprite<T>> sprites, IControl background)
        {
            _toggleSprites = sprites;

            // The background, when given, is added before any sprite or sensor.
            if (background != null)
            {
                AddControl(background);
            }

            foreach (ToggleSprite<T> sprite in sprites)
            {
                AddControl(sprite);

                // Each sensor covers the sprite's size at the position the sprite has at
                // construction.
                TouchSensor sensor = new TouchSensor(sprite.Size, Jalnonor.Games.Common.Input.ChickenGestureType.Tap);
                sensor.Position = sprite.Position;

                // Copied so that each handler keeps its own sprite, whatever the scoping of the
                // foreach variable in the language version used.
                var spriteToToggle = sprite;

                sensor.Tapped += (TouchSensor sender,TouchEventArgs<Jalnonor.Games.Common.Input.TapGesture> args) 
                    => { this.ToggleSprite(spriteToToggle, true); };

                AddControl(sensor);
            }
        }

        public void ForceSelection(T id, bool triggerEvent)
        {
            int index = FindIndexForId(id);
            ForceSelection(index, triggerEvent);
        }

        /// <summary>
        /// Compares with Data.Equals and the first match wins; a value that no sprite holds throws
        /// ArgumentException.
        /// </summary>
        private int FindIndexForId(T id) 
        {
            for (int i = 0; i < _toggleSprites.Count; i++) 
            {
                if (_toggleSprites[i].Data.Equals(id)) 
                {
                    return i;
                }
            }

            throw new System.ArgumentException("Data not found");
        }

        private void ForceSelection(int index, bool triggerEvent)
        {
            if (index < 0 || index > _toggleSprites.Count - 1)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            ToggleSprite(_toggleSprites[index], triggerEvent);
        }

        /// <summary>
        /// Choosing the sprite that is already active does nothing and raises no event. Otherwise
        /// the first active sprite found is turned off and the search stops there. Then the new
        /// sprite is turned on and Selection is updated.
        /// </summary>
        private void ToggleSprite(ToggleSprite<T> sprite, bool triggerEvent = true)
        {
            if (sprite.IsActive)
            {
                return;
            }

            ToggleSprite<T> oldSelection = null;

            foreach (ToggleSprite<T> control in _toggleSprites)
            {
                if (control.IsActive)
                {
                    control.IsActive = false;
                    oldSelection = control;
                    break;
                }
            }

            sprite.IsActive = true;
            Selection = sprite.Data;

            // With triggerEvent false, the selection changes without raising SelectionChanged.
            if (triggerEvent)
            {
                OnSelectionChanged(sprite, oldSelection);
            }
        }

        /// <summary>
        /// OldSelection is default(T) when no sprite was active before.
        /// </summary>
        private void OnSelectionChanged(ToggleSprite<T> newSelection, ToggleSprite<T> oldSelection)
        {
            if (oldSelection == null || oldSelection != newSelection)
            {
                if (this.SelectionChanged != null)
                {
                    this.SelectionChanged(this, new SingleSelectionChangedEventArgs<T>() { OldSelection = oldSelection != null ? oldSelection.Data : default(T), NewSelection = newSelection.Data });
                }
            }
        }
    }

    public class SingleSelectionChangedEventArgs<T> : System.EventArgs
    {
        public T OldSelection;
        public T NewSelection;
    }
}
