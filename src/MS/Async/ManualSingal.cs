using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MS.Async
{
    /// <summary>An awaitable set once by SetResult; every await gets the result.</summary>
    public class ManualSingal<T>
    {
        readonly TaskCompletionSource<T> _source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        public void SetResult(T result)
        {
            _source.TrySetResult(result);
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return _source.Task.GetAwaiter();
        }
    }

    public static class FuncAwaitExtension
    {
        /// <summary>`await condition` continues once the condition holds, checking it once a frame.</summary>
        public static TaskAwaiter GetAwaiter(this Func<bool> condition)
        {
            return WaitUntil(condition).GetAwaiter();
        }

        static async Task WaitUntil(Func<bool> condition)
        {
            while (!condition())
            {
                await Task.Yield();
            }
        }
    }
}
