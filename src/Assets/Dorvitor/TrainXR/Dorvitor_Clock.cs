/*
 * Counts a minutes-and-seconds value down once per elapsed wall-clock second while TimerRunning is
 * set, and writes it as MM:SS to a TextMesh. StartTimer seeds the tick counter and the start time.
 * Update, which Unity runs each frame, compares whole elapsed seconds against the last one
 * handled, lowers the display values and fires ClockEvent. Set CountDownMinute and CountDownSecond
 * before calling StartTimer. Completed is raised once the count passes 00:00, and ClockTextUpdated
 * follows each visible change when NotifyOnTextUpdate is set.
 */
using System;
using UnityEngine;

namespace Assets.Dorvitor.TrainXR
{
    public enum ClockState
    {
        ClockTextUpdated,
        Completed
    }

    public class DorvitorClockEventArgs : EventArgs
    {
        public DorvitorClockEventArgs(ClockState state)
        {
            State = state;
        }

        public ClockState State { get; set; }
    }

    public class Dorvitor_Clock : MonoBehaviour
    {
        public delegate void DorvitorClockEventHandler(object sender, DorvitorClockEventArgs e);
        /// <summary>
        /// Raised with ClockTextUpdated from UpdateText and with Completed from Update, so handlers
        /// run synchronously inside the frame update.
        /// </summary>
        public event DorvitorClockEventHandler ClockEvent;

        //Provides a countdown timer for applications that need one

        public Dorvitor_Clock()
        {
            TimerRunning = false;
        }

        //Look to update the timer onscreen as it updates externally
        public bool TimerRunning;
        public TextMesh TextMeshToUpdate;
        public bool NotifyOnTextUpdate;
        System.DateTime counterStart;
        public int CountDownSecond;
        public int CountDownMinute = 1;
        /// <summary>
        /// Ticks counted within the current minute; once it passes 59, the minute rolls over or the
        /// timer completes.
        /// </summary>
        public int secondCounter;
        /// <summary>
        /// Whole elapsed seconds already handled. Starting at 1 means the first tick comes once
        /// elapsed rounds to 2, about 1.5 seconds after StartTimer.
        /// </summary>
        double lastSecond = 1;
        public void StartTimer()
        {
            lastSecond = 1;
            // Aligns the tick counter with the start second. For 1:30 it starts at 30, so thirty
            // ticks take the display to 1:00 and the next one rolls it to 0:59.
            secondCounter = 60 - CountDownSecond;
            counterStart = System.DateTime.Now;
            TimerRunning = true;
        }

        public void StopTimer()
        {
            TimerRunning = false;
        }

        void UpdateText()
        {
            string myVal = PadNumericZero(CountDownMinute) + ":" + PadNumericZero(CountDownSecond);
            TextMeshToUpdate.text = myVal;
            if (NotifyOnTextUpdate && ClockEvent != null)
            {
                ClockEvent(this, new DorvitorClockEventArgs(ClockState.ClockTextUpdated));
            }
        }
        void Update()
        {
            if (TimerRunning == true)
            {
                System.DateTime timeNow = System.DateTime.Now;
                var timeSpan = timeNow.Subtract(counterStart);
                double elapsed = System.Math.Round(timeSpan.TotalSeconds,0);
                if (elapsed > lastSecond)
                {
                    // The minute rolls over after 60 ticks counted by secondCounter. StartTimer
                    // starts the count at 60 less the start second, so the roll-over comes on the
                    // tick after CountDownSecond reaches 0.
                    if (secondCounter > 59)
                    {
                        // Completed fires when the minute count is already 0. The clock then stays
                        // at 00:00, and the text is not updated on that tick.
                        if (CountDownMinute == 0)
                        {
                            TimerRunning = false;
                            if (ClockEvent !=null)
                            {
                                ClockEvent(this, new DorvitorClockEventArgs(ClockState.Completed));
                            }
                        }
                        else
                        {
                            CountDownSecond = 59;
                            CountDownMinute--;
                        }
                        secondCounter = 0;
                    }
                    else
                    {
                        CountDownSecond--;
                        // Borrows a minute when the seconds go below zero, so 2:-1 becomes 1:59.
                        if (CountDownSecond < 0)
                        {
                            CountDownSecond = 59;
                            CountDownMinute--;
                        }
                    }
                    if (TimerRunning == true)
                    {
                        UpdateText();
                    }
                    secondCounter = secondCounter + 1;
                    lastSecond = elapsed;    
                }
            }
        }

        /// <summary>
        /// Left-pads a one-character number with a zero, so 5 gives 05, while 12 and -1 stay as
        /// they are.
        /// </summary>
        string PadNumericZero(int value)
        {
            if (value.ToString().Length < 2)
            {
                return "0" + value.ToString();
            }
            else
            {
                return value.ToString();
            }
         }
    }

}
