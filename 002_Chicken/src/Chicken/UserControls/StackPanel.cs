/*
 * Lays out child controls one after another along one axis, horizontal or vertical, with a fixed
 * gap between neighbours, and tracks the panel's total size. Layout is done when a control is
 * added, inserted or removed. Each new position comes from the neighbour before it, and later
 * controls are shifted by the inserted or removed extent. The size is then adjusted, and
 * SizeChanged reports the old and new size. Moving the panel shifts every child by the same delta,
 * keeping their relative layout. Input, update and draw go to the children in list order after the
 * base call.
 */
using System;
using System.Collections.Generic;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Chicken.Extensions;
using Jalnonor.Games.Common.Input;
namespace Chicken.UserControls
{
    class StackPanel : ControlBase
    {
        public delegate void SizeChangedHandler(SizeChangedEventArgs args);

        public event SizeChangedHandler SizeChanged;

        Vector2 _size, _position;
        float _spacing;
        List<IControl> _controls;
        /// <summary>
        /// (1,0) for horizontal and (0,1) for vertical; multiplying a vector by it keeps only the
        /// stacking-axis component, and its swapped form keeps only the cross axis.
        /// </summary>
        Vector2 _sign;

        public override Vector2 Size
        {
            get { return _size; }
        }

        public override Vector2 Position
        {
            get { return _position; }
            set
            {
                // The delta is measured from _position, which is zero until first set, so children
                // placed before the first move are shifted by the full new position.
                var diffVect = value - _position;
                foreach (var control in _controls)
                {
                    control.Position += diffVect;
                }
                _position = value;
            }
        }

        public List<IControl> Controls 
        {
            get { return _controls; }
        }

        public StackPanel(EStackPanelOrientation orientation = EStackPanelOrientation.Horizontal, float spacing = 0f)
        {
            _sign = (orientation == EStackPanelOrientation.Horizontal)
                ? new Vector2(1f, 0f) : new Vector2(0f, 1f);
            _spacing = spacing;
            _controls = new List<IControl>();
            _size = Vector2.Zero;
        }

        public virtual void Insert(IControl control, int index)
        {
            // Inserting at 0 into an empty panel is just an append, so AddControl handles
            // placement and sizing.
            if (_controls.Count == 0 && index == 0)
            {
                AddControl(control);
                return;
            }

            _controls.Insert(index, control);

            if (index == 0)
            {
                control.Position = _position;
            }
            else
            {
                var prev = _controls[index - 1];
                // Example, horizontal with spacing 5: controls of width 40 at x 0 and width 30 at
                // x 45. Inserting a 20-wide control at index 1 places it at 0 + 40 + 5 = 45, and
                // the loop below moves the old second control by 25, to x 70.
                control.Position = prev.Position + prev.Size * _sign + _sign * _spacing;
            }

            var indent = control.Size * _sign + _spacing * _sign;

            // The placement above reads the neighbour's position before any shifting, so it has to
            // come before this loop.
            for (int i = index + 1; i < _controls.Count; i++)
            {
                _controls[i].Position += indent;
            }

            var oldSize = _size;
            _size += indent;
            var crossSign = new Vector2(_sign.Y, _sign.X);
            // Keeps the stacking-axis part of the grown size and takes the larger of the old and
            // new cross extents. For example, a horizontal panel 20 tall that gets a 30-tall
            // control ends up 30 tall.
            _size = _size * _sign + Vector2.Max(_size * crossSign, control.Size * crossSign);
            OnSizeChanged(oldSize);
        }

        public virtual void AddControl(IControl control)
        {
            Vector2 pos;
            if (_controls.Count == 0)
            {
                pos = _position;
            }
            else
            {
                var last = _controls.FastLast();
                pos = last.Position + last.Size * _sign + _sign * _spacing;
            }
            control.Position = pos;

            _controls.Add(control);
            UpdateSize(control);
        }

        public void AddControlRange(IControl[] controls)
        {
            foreach (var control in controls)
            {
                AddControl(control);
            }
        }

        private void UpdateSize(IControl control)
        {
            var controlSize = control.Size;
            var dirSize = controlSize * _sign;
            var oldSize = _size;
            // AddControl has already put the control in the list when this runs, so a gap is added
            // here along with the control's extent.
            _size += dirSize;
            if (_controls.Count != 0) 
            {
                _size += _spacing * _sign;
            }

            var otherSign = new Vector2(_sign.Y, _sign.X);
            var otherDim = _size * otherSign;
            // The cross axis grows only when the new control is longer across than the panel's
            // current cross size, and then it grows by the control's cross extent.
            if (otherDim.Length() < (control.Size * otherSign).Length())
            {
                _size += control.Size * otherSign;
            }
            OnSizeChanged(oldSize);
        }

        private void OnSizeChanged(Vector2 oldSize)
        {
            // Raised once per add, insert or remove, whether or not the size actually changed.
            if (SizeChanged != null)
            {
                SizeChanged(new SizeChangedEventArgs()
                {
                    Control = this,
                    OldSize = oldSize,
                    NewSize = _size
                });
            }
        }

        public virtual void RemoveControl(IControl control)
        {
            var index = _controls.IndexOf(control);
            var oldCount = _controls.Count;
            _controls.Remove(control);
            var newCount = _controls.Count;
            // Removing the last control needs no shifting. Otherwise the controls that followed it
            // now start at index, and each moves back by the removed extent plus one gap.
            if (index != oldCount - 1)
            {
                var change = control.Size * _sign + _spacing * _sign;
                for (int i = index; i < newCount - 0; i++)
                {
                    _controls[i].Position -= change;
                }
            }

            var oldSize = _size;
            // Only the stacking-axis size shrinks, by the same extent-plus-gap used for the shift.
            _size -= _sign * control.Size + _sign * _spacing;
            OnSizeChanged(oldSize);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            foreach (var c in _controls)
            {
                c.HandleInput(input);
            }
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime time)
        {
            base.Draw(time);
            foreach (var c in _controls)
            {
                c.Draw(time);
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            foreach (var c in _controls)
            {
                c.Update(time);
            }
        }
    }
}
