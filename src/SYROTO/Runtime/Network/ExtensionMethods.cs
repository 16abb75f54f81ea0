/*
 * Makes a Unity AsyncOperation awaitable. GetAwaiter returns a task that completes when the
 * operation raises completed, which is how SendRequestAsync awaits a request.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace SYROTO.Runtime.Network {
    public static class ExtensionMethods {
        public static TaskAwaiter GetAwaiter(this AsyncOperation asyncOp) {
            TaskCompletionSource<object> taskCompletionSource = new TaskCompletionSource<object>();
            asyncOp.completed += delegate {
                // The result is always null; the awaiting code reads the outcome from the request
                // itself.
                taskCompletionSource.SetResult(null);
            };
            return ((Task)taskCompletionSource.Task).GetAwaiter();
        }
    }
}
