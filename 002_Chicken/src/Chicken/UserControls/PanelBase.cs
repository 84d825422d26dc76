/*
 * Holds a list of child controls and passes Draw, Update, the single-argument HandleInput and
 * Alpha on to each of them in the order they were added. Controls can be added, removed or cleared
 * at any time. Size is read from the protected _size field, which derived panels set.
 */
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Jalnonor.Games.Common;

namespace Chicken.UserControls
{
    public abstract class PanelBase : ControlBase
    {
        protected Vector2 _size;

        List<IControl> _controls = new List<IControl>();
        /// <summary>
        /// Reused snapshot of _controls for Update and HandleInput, so a child can add or remove
        /// controls during these calls without breaking the enumeration.
        /// </summary>
        List<IControl> _tempControls = new List<IControl>();

        public int ControlCount
        {
            get
            {
                return _controls.Count;
            }
        }
        
        public IControl[] Controls
        {
            get
            {
                // Returns a new array copy, so changes to the array do not affect the panel.
                return _controls.ToArray();
            }
        }
 

        public void AddControl(IControl ctrl)
        {
            _controls.Add(ctrl);
        }

        public void AddControlRange(IEnumerable<IControl> ctrls)
        {
            foreach (IControl ctrl in ctrls)
            {
                AddControl(ctrl);
            }
        }

        public void RemoveControl(IControl ctrl)
        {
            _controls.Remove(ctrl);
        }

        public void ClearControls()
        {
            _controls.Clear();
        }
        public override void Draw(GameTime time)
        {
            base.Draw(time);
            // Enumerates the live list, so a child must not add or remove controls while drawing,
            // or List throws InvalidOperationException.
            foreach (IControl ctrl in _controls)
            {
                ctrl.Draw(time);
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            _tempControls.Clear();
            foreach (IControl ctrl in _controls)
            {
                _tempControls.Add(ctrl);
            }
            foreach (IControl ctrl in _tempControls)
            {
                ctrl.HandleInput(input);
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _tempControls.Clear();
            foreach (IControl ctrl in _controls)
            {
                _tempControls.Add(ctrl);
            }
            foreach (IControl ctrl in _tempControls)
            {
                ctrl.Update(time);
            }
        }

        public override float Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                base.Alpha = value;
                // Only the children present now get the value; controls added later keep their own
                // alpha.
                foreach (IControl ctrl in _controls)
                {
                    ctrl.Alpha = value;
                }
            }
        }

        /// <summary>
        /// Only the getter is overridden, so assigning Size stores the value in the inherited
        /// property and does not change what this getter returns.
        /// </summary>
        public override Vector2 Size
        {
            get
            {
                return _size;
            }
        }
    }
}
