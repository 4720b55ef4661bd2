/*
 * Sparkle, or autoStart at Start, arms the loop by setting a random source. A null source means
 * the loop is not running. Each time the scheduled moment passes, Update plays one random sparkle
 * and schedules the next one.
 */
using System;
using UnityEngine;

namespace View
{
    public class Sparkles : MonoBehaviour
    {
        [SerializeField]
        private int minimumSecondsBetweenSparkles;

        [SerializeField]
        private Sparkle[] sparkles;

        [SerializeField]
        private bool autoStart;

        private DateTime nextSparkleTime;
        private System.Random rand;
        
        public void Sparkle() 
        {
            // Setting now as the next time makes the first sparkle fire on the next Update.
            nextSparkleTime = SystemTime.Now;
            rand = Gilbert.GetRand();
        }
        
        private void Start()
        {
            if (autoStart) 
            {
                Sparkle();
            }
        }

        private void Update()
        {
            if (rand == null)
                return;
            
            if (nextSparkleTime > SystemTime.Now)
                return;

            sparkles[rand.Next(sparkles.Length)].Go();

            // The upper bound is exclusive. With 10, the bounds are 8 and 13, so the gap is 8 to
            // 12 s; with 0, they are 1 and 2, so the gap is always 1 s.
            var seconds = rand.Next(Math.Max(1, (int) (minimumSecondsBetweenSparkles * 0.8f)),
                1 + Math.Max(1, (int) (minimumSecondsBetweenSparkles * 1.2f)));

            var span = new TimeSpan(0, 0, seconds);

            nextSparkleTime = SystemTime.Now + span;
        }
    }
}
