using System;
using System.Threading.Tasks;

namespace MELMETIX.ADONET.Core.Helpers.Retrier
{
    /// <summary>
    /// Runs an operation again after an exception the predicate accepts, waiting as the backoff
    /// says, until it succeeds or the maximum number of tries is used up. The exception that ends
    /// the call (rejected by the predicate, or from the last try) comes out unchanged.
    /// </summary>
    public class RetryableCall<T>
    {
        private Func<Exception, bool> _retryIfException = ex => true;
        private IBackoffStrategy _backoff;
        private int _maxNumberOfTries = 1;

        public RetryableCall<T> RetryIfException(Func<Exception, bool> predicate)
        {
            _retryIfException = predicate;
            return this;
        }

        public RetryableCall<T> WithBackoff(IBackoffStrategy backoff)
        {
            _backoff = backoff;
            return this;
        }

        /// <summary>
        /// The total number of tries, the first one included.
        /// </summary>
        public RetryableCall<T> WithMaxNumberOfTries(int maxNumberOfTries)
        {
            _maxNumberOfTries = maxNumberOfTries;
            return this;
        }

        public async Task<T> ExecuteAsync(Func<Task<T>> operation)
        {
            for (var tryNumber = 1;; tryNumber++)
            {
                try
                {
                    // ConfigureAwait(false): callers block on Result, so nothing may need their
                    // synchronization context.
                    return await operation().ConfigureAwait(false);
                }
                catch (Exception ex) when (tryNumber < _maxNumberOfTries && _retryIfException(ex))
                {
                }

                if (_backoff != null)
                    await Task.Delay(_backoff.GetDelay(tryNumber)).ConfigureAwait(false);
            }
        }
    }
}
