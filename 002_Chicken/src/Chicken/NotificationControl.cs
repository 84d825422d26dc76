/*
 * Shows achievement notifications in a panel that slides down from above the screen top and back
 * up, presenting queued NotificationItem objects one at a time. AddAchievement queues an item and
 * starts or resumes the slide-in; Update drives the slide transition, dequeues an item whenever
 * none is current, and hides the panel once it has been fully shown for longer than
 * ControlIdleTime with no new item taken. The _showing and _hiding flags are the control's state;
 * Draw renders nothing when both are false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Common;
using Chicken.Textures;
using Chicken.Extensions;

namespace Chicken {
    public class NotificationControl : ControlBase {
        public delegate void NotificationControlTransitionHandler();
        public event NotificationControlTransitionHandler NotifControlTransitionInFinished;

        public TimeSpan ControlIdleTime {
            get {
                return _controlIdleTime;
            }
            set {
                _controlIdleTime = value;
            }
        }

        /// <summary>
        /// Font and camera are read from this shared instance.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;

        private TimeSpan _controlTransitionTime = TimeSpan.FromSeconds(0.75f);
        private TimeSpan _controlIdleTime = TimeSpan.FromSeconds(3.0f);

        private TimeSpan _controlCurrentIdleTime;

        private Transition1D _controlTransition;
        private Vector2 _controlPos;
        private StaticSprite _controlBackground;

        private bool _showing;
        private bool _hiding;

        private Queue<NotificationItem> _items;
        private NotificationItem _currentItem;
        private bool _notifyOnce;

        public NotificationControl(ISpriteSheet sheet)
            : base() {
            LoadContent(sheet);
        }

        private void LoadContent(ISpriteSheet sheet) {
            _items = new Queue<NotificationItem>();
            _controlBackground = sheet.GetSprite("NotificationControl");

            float x = _controlBackground.Size.X;
            float y = _controlBackground.Size.Y;

            // Centers the panel on a 480-unit width; a 300-wide background sits at X 90.
            float posX = (480f - x) / 2;
            // Starts one full panel height above the top edge, and the transition brings it down
            // to Y 0.
            float posY = -y;

            _controlPos = new Vector2(posX, posY);

            _controlTransition = new Transition1D(posY, 0, _controlTransitionTime, 0.5f);

            _showing = _hiding = false;
        }

        public void AddAchievement(string s, bool isTrue) {
            // A notification arriving mid-hide turns the slide around from its current position
            // instead of restarting it.
            if(_hiding) {
                _hiding = false;
                _controlTransition.ReverseInPlace();
            }
            // Cleared on each call and set when the event fires, so
            // NotifControlTransitionInFinished fires at most once per AddAchievement call.
            _notifyOnce = false;
            _showing = true;

            NotificationItem item = new NotificationItem(_components.Fonts[EFont.CartonSix],
                                                         s,
                                                         _controlBackground.Size,
                                                         isTrue,
                                                         _controlBackground.Position);

            _items.Enqueue(item);
        }

        public override void Update(GameTime time) {
            base.Update(time);

            // Y follows the transition only while it is moving in or out.
            if(_showing || _hiding) {
                _controlTransition.Update(time);
                _controlPos.Y = _controlTransition.Value;
            }

            // Idle time counts only once the panel is fully down.
            if(_showing && _controlTransition.IsFinished) {
                _controlCurrentIdleTime += time.ElapsedGameTime;

                // Once the panel has been idle longer than ControlIdleTime, the transition
                // reverses and the panel starts sliding up.
                if(_controlCurrentIdleTime.TotalSeconds > _controlIdleTime.TotalSeconds) {
                    _controlCurrentIdleTime = TimeSpan.FromSeconds(0.0f);
                    _controlTransition.Reverse();
                    _hiding = true;
                    _showing = false;
                }
                if((_items.Count()) > 0 && _currentItem == null) {
                    // Taking a new item resets the idle counter, so the panel stays down while
                    // items keep arriving.
                    _currentItem = _items.Dequeue();
                    _controlCurrentIdleTime = TimeSpan.FromSeconds(0.0f);
                }
                if(_currentItem != null) {
                    _currentItem.Update(time);
                    if(_currentItem.FirstOpacityTransitionFinished && !_notifyOnce) {
                        _notifyOnce = true;
                        if(NotifControlTransitionInFinished != null)
                            NotifControlTransitionInFinished();
                    }
                    // A finished item frees the slot for the next queued one on a later update.
                    if(_currentItem.Finished) {
                        _currentItem = null;
                    }
                }
            }

            // After the slide-up completes, the transition is reinitialized so the next show
            // starts from the top again.
            if(_hiding && _controlTransition.IsFinished) {
                _hiding = false;
                _controlTransition.Reinitialize();
            }
        }

        public override void Draw(GameTime time) {
            base.Draw(time);
            if(_showing || _hiding) {
                // add camera off offset for now
                Vector2 camOff = _components.Camera.Position.ToVector2();

                Renderer.DrawGraphics(_controlBackground, _controlPos + camOff, Color.White);
                if(_currentItem != null) {
                    _currentItem.Draw(time, _controlPos);
                }
            }
        }

        /// <summary>
        /// Clears the queue and the current item only; the slide state and flags are left as they
        /// are.
        /// </summary>
        internal void Reset() {
            _items.Clear();
            _currentItem = null;
        }
    }
}
