// Stand-in of Windows.Foundation's async operations and the WindowsRuntime extensions that wrap a task in one and await it.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
    }

    public interface IAsyncAction
    {
    }

    /// <summary>An async operation over a task.</summary>
    internal sealed class TaskAsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        internal readonly Task<TResult> Task;
        internal TaskAsyncOperation(Task<TResult> task) { Task = task; }
    }

    /// <summary>An async action over a task.</summary>
    internal sealed class TaskAsyncAction : IAsyncAction
    {
        internal readonly Task Task;
        internal TaskAsyncAction(Task task) { Task = task; }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
        {
            return new TaskAsyncOperation<TResult>(source);
        }

        public static IAsyncAction AsAsyncAction(this Task source)
        {
            return new TaskAsyncAction(source);
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source)
        {
            return ((TaskAsyncOperation<TResult>)source).Task.GetAwaiter();
        }

        public static TaskAwaiter GetAwaiter(this IAsyncAction source)
        {
            return ((TaskAsyncAction)source).Task.GetAwaiter();
        }
    }
}
