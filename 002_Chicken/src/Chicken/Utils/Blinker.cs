/*
 * Provides frame-driven timers for the TestSubject. Blinker flips a visibility flag at a fixed
 * period for a limited time. ChickenBlinker wraps a Blinker and publishes its flag into the
 * TestSubject's DrawChickenGraphicsStack under its own ValueItemId, removing that entry when
 * blinking ends. ChickenHolder freezes the physics body for a set time by zeroing its velocities
 * and restoring its saved position and rotation every frame. Each class expects Update once per
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Box2D.XNA;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Chicken.Player;

namespace Chicken.Utils
{
    // WARNING!!! Never, ever, ever, EVER use the Visible property of the blinking object;
    //     Use the IsBlinkingObjectVisible property in order to manage it's visibility
    //
    public class Blinker
    {
        public bool IsTimerRunning { get; protected set; }
        public bool IsBlinkingObjectVisible { get; protected set; }
        /// <summary>
        /// Visibility before the latest Update's possible flip; compare it with
        /// IsBlinkingObjectVisible to detect a flip on that frame.
        /// </summary>
        public bool WasBlinkingObjectVisible { get; protected set; }

        TimeSpan _remainingTime;
        TimeSpan _blinkPeriod;
        public TimeSpan BlinkPeriod { get { return _blinkPeriod; } set { _blinkPeriod = value; } }
        /// <summary>
        /// Time until the next flip. StartBlinking does not reset it, so the first flip comes after
        /// whatever is left from before; on a new instance that is zero, so the first Update with
        /// elapsed time hides the object.
        /// </summary>
        TimeSpan _remainingBlinkTime;

        public Blinker(TimeSpan blinkPeriod)
        {
            _blinkPeriod = blinkPeriod;
            IsTimerRunning = false;
            IsBlinkingObjectVisible = true;
        }

        public void StartBlinking(TimeSpan blinkTime)
        {
            _remainingTime = blinkTime;
            IsTimerRunning = true;
            IsBlinkingObjectVisible = true;
            WasBlinkingObjectVisible = false;
        }

        public void StopBlinking()
        {
            IsTimerRunning = false;
            IsBlinkingObjectVisible = true;
            WasBlinkingObjectVisible = false;
        }


        public void Update(GameTime time)
        {
            if (!IsTimerRunning)
                return;

            _remainingTime -= time.ElapsedGameTime;
            // When the total time runs out, the object is left visible, so blinking always ends in
            // the shown state.
            if (_remainingTime.Ticks < 0)
            {
                IsTimerRunning = false;
                IsBlinkingObjectVisible = true;
                WasBlinkingObjectVisible = false;
                return;
            }

            _remainingBlinkTime -= time.ElapsedGameTime;
            WasBlinkingObjectVisible = IsBlinkingObjectVisible;

            if (_remainingBlinkTime.Ticks < 0)
            {
                IsBlinkingObjectVisible = !IsBlinkingObjectVisible;

                // Any overshoot past zero is dropped, so each phase lasts the period plus up to
                // one frame; one full hidden-and-shown cycle takes about two periods, e.g. 200 ms
                // for a 100 ms period.
                _remainingBlinkTime = _blinkPeriod;
            }
        }
    }

    public class ChickenBlinker
    {
        public bool IsTimerRunning { get { return _blinker.IsTimerRunning; } }

        Blinker _blinker;
        ValueItemId _id;

        public ChickenBlinker(TimeSpan blinkPeriod)
        {
            _blinker = new Blinker(blinkPeriod);
            _id = ValueItemId.NewId();
        }

        private void AttachId(TestSubject ts)
        {
            // Prevents a duplicate entry. The entry starts as true, matching Blinker's initially
            // visible state.
            if (!ts.DrawChickenGraphicsStack.Contains(_id))
                ts.DrawChickenGraphicsStack.Add(_id, true);
        }

        public void StartBlinking(TimeSpan blinkTime, TestSubject ts)
        {
            _blinker.StartBlinking(blinkTime);
            AttachId(ts);
        }

        public void StopBlinking()
        {
            _blinker.StopBlinking();
            // Removes the entry from the gameplay screen's current TestSubject through
            // GameComponents, not from a subject passed in.
            RemoveId(GameComponents.Instance.GameplayScreen.TestSubject);
        }

        public void Update(GameTime time, TestSubject ts)
        {
            _blinker.Update(time);
            // While running, the entry is overwritten each frame with the current visibility; once
            // the timer stops, including on the Update where it expires, the entry is removed.
            if (_blinker.IsTimerRunning)
                ts.DrawChickenGraphicsStack.Replace(_id, _blinker.IsBlinkingObjectVisible);
            else
                RemoveId(ts);
        }

        public void RemoveId(TestSubject ts)
        {
            ts.DrawChickenGraphicsStack.Remove(_id);
        }

    }

    public class ChickenHolder
    {
        TimeSpan _totalHoldTime;
        TimeSpan _remainingHoldTime;
        Vector2 _chickenPosWhenHoldStarted;
        float _chickenRotationWhenHoldStarted;
        bool _holding;

        /// <summary>
        /// True only for the single Update in which the hold expired; the next Update, with holding
        /// already stopped, clears it.
        /// </summary>
        public bool ChickenJustGotFree { get; protected set; }
        public bool IsHolding { get { return _holding; } }

        public TimeSpan HoldTime { get { return _totalHoldTime; } }

        public ChickenHolder(TimeSpan totalHoldTime)
        {
            _totalHoldTime = totalHoldTime;
            ChickenJustGotFree = false;
        }

        public void StartHolding(TestSubject ts)
        {
            _remainingHoldTime = _totalHoldTime;
            _holding = true;
            SaveChickenPositionAndRotation(ts);
            RemoveAllMomentum(ts);
        }

        public void StopHolding(TestSubject ts)
        {
            _holding = false;
            _remainingHoldTime = new TimeSpan();
            // On release, the body gets a fixed linear velocity of (0, 5) instead of the zero it
            // was held at.
            ts.Snowman.Body.SetLinearVelocity(new Vector2(0, 5));
        }

        private void SaveChickenPositionAndRotation(TestSubject ts)
        {
            // The position is read from the TestSubject and the rotation from its body;
            // HoldChicken writes both back onto the body.
            _chickenPosWhenHoldStarted = ts.Position;
            _chickenRotationWhenHoldStarted = ts.Snowman.Body.Rotation;
        }

        private void RemoveAllMomentum(TestSubject ts)
        {
            Body body = ts.Snowman.Body;
            body.SetLinearVelocity(Vector2.Zero);
            body.SetAngularVelocity(0);
        }

        public void Update(GameTime time, TestSubject ts)
        {
            if (!_holding)
            {
                ChickenJustGotFree = false;
                return;
            }

            _remainingHoldTime -= time.ElapsedGameTime;
            if (_remainingHoldTime.Ticks > 0)
                HoldChicken(ts);
            else
            {
                ChickenJustGotFree = true;
                StopHolding(ts);
            }
        }

        private void HoldChicken(TestSubject ts)
        {
            RemoveAllMomentum(ts);
            var body = ts.Snowman.Body;
            body.Position = _chickenPosWhenHoldStarted;
            body.Rotation = _chickenRotationWhenHoldStarted;
        }
    }
}
