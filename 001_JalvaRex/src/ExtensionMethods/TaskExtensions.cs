/*
 * Lets a caller stop awaiting a Task<T> once a CancellationToken fires, by racing the task against
 * a TaskCompletionSource that the token's callback completes.
 */
using System.Threading;
using System.Threading.Tasks;
using CtxLog;

namespace JalvaRex.ExtensionMethods
{
    public static class TaskExtensions
    {
        #region Methods

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            if (task == null)
            {
                Log.WriteLine(Log.Level.Error, "task == null", nameof(WithCancellation));
                return default(T);
            }

            var tcs = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>) s).TrySetResult(true), tcs))
            {
                // If the token wins, OperationCanceledException is thrown, but the awaited task
                // itself keeps running.
                if (task != await Task.WhenAny(task, tcs.Task).ConfigureAwait(true))
                {
                    throw new System.OperationCanceledException(cancellationToken);
                }
            }

            // The task has finished here, so Result does not block; a fault is rethrown inside an
            // AggregateException.
            return task.Result;
        }

        #endregion
    }
}
