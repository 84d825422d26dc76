/*
 * Drives a scale and an opacity Transition1D through one forward run followed by one reversed run,
 * and exposes TransitionsOver so subclasses know when the cycle has ended. Update advances both
 * transitions while the cycle is open. When both first report finished they are reversed and _once
 * is set; when opacity reports finished after that, both are reversed again and the cycle is
 * closed. Subclasses read _scaleTranstion.Value and _opacityTranstion.Value in their own Draw, and
 * ReinitializeTransitions reopens the cycle.
 */
using System;
using System.Linq;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.UserControls
{
    /// <summary>
    /// Base class for fly in, bounce, fly out objects
    /// </summary>
    public class Fosufisd : ControlBase
    {
        /// <summary>
        /// Transition for scale
        /// </summary>
        protected Transition1D _scaleTranstion;
        
        /// <summary>
        /// Transition for opacity
        /// </summary>
        protected Transition1D _opacityTranstion;
        
        /// <summary>
        /// Set once the forward run has finished and the reversed run has started.
        /// </summary>
        private bool _once;
        private bool _transitionsOver;

        /// <summary>
        /// Extra scale that subclasses multiply into the transition scale; the property only lets
        /// it be set.
        /// </summary>
        protected float _internalScale;

        public float InternalScale
        {
            set
            {
                _internalScale = value;
            }
        }

        public bool TransitionsOver
        {
            get
            {
                return _transitionsOver;
            }
            set
            {
                _transitionsOver = value;
            }
        }

        public Fosufisd( Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop,
                            TimeSpan transitionsDuration, float power, float internalScale = 1)
        {
            Position = pos;
            _internalScale = internalScale;

            //start small and invisible
            _scaleTranstion = new Transition1D(scaleLimitDown, scaleLimitUp, transitionsDuration, power);
            // Opacity runs from opacityUp to opacityDrop and scale from scaleLimitDown to
            // scaleLimitUp, both over the same duration and power.
            _opacityTranstion = new Transition1D(opacityUp, opacityDrop, transitionsDuration, power);

            _once = false;
            _transitionsOver = false;
        }

        public void ReinitializeTransitions()
        {
            // Clearing both flags lets Update run the full forward-then-reverse cycle again.
            _once = false;
            _transitionsOver = false;

            _scaleTranstion.Reinitialize();
            _opacityTranstion.Reinitialize();
           
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Once the cycle is over, the transitions are no longer advanced, so their values stay
            // frozen.
            if (!_transitionsOver)
            {
                _opacityTranstion.Update(time);
                _scaleTranstion.Update(time);
            }

            

            // Both transitions must have finished before the reverse run starts.
            if (_opacityTranstion.IsFinished && _scaleTranstion.IsFinished && !_once)
            { //do reverse transitions
                _opacityTranstion.Reverse();
                _scaleTranstion.Reverse();
                _once = true;
            }
            // The second check runs only after _once has been set, and only opacity is tested to
            // close the cycle.
            if (_opacityTranstion.IsFinished && _once && !_transitionsOver)
            { //transitions are all done
                _opacityTranstion.Reverse();
                _scaleTranstion.Reverse();
                _transitionsOver = true;
            }
        }
        
    }
}
