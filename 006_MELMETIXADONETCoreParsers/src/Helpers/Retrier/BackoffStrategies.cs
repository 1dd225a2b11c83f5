using System;

namespace MELMETIX.ADONET.Core.Helpers.Retrier
{
    /// <summary>
    /// How long to wait before the next try.
    /// </summary>
    public interface IBackoffStrategy
    {
        /// <param name="failedTries">How many tries have failed so far (1 after the first).</param>
        TimeSpan GetDelay(int failedTries);
    }

    public static class BackoffStrategies
    {
        /// <summary>
        /// Doubles the wait after each failed try, starting at initial and capped at max: (1 s, 5 s)
        /// gives 1, 2, 4, 5, 5... seconds.
        /// </summary>
        public static IBackoffStrategy Exponential(TimeSpan initial, TimeSpan max)
        {
            return new ExponentialBackoff(initial, max);
        }

        private class ExponentialBackoff : IBackoffStrategy
        {
            private readonly TimeSpan _initial;
            private readonly TimeSpan _max;

            public ExponentialBackoff(TimeSpan initial, TimeSpan max)
            {
                _initial = initial;
                _max = max;
            }

            public TimeSpan GetDelay(int failedTries)
            {
                var ticks = _initial.Ticks * Math.Pow(2, failedTries - 1);
                return ticks >= _max.Ticks ? _max : TimeSpan.FromTicks((long) ticks);
            }
        }
    }
}
