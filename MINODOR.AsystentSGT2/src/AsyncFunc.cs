using System;
using System.Threading;
using System.Threading.Tasks;

namespace MINODOR.AsystentSGT2
{
    public class AsyncFuncCompletedEventArgs<T> : EventArgs
    {
        public T Result { get; private set; }
        public Exception Error { get; private set; }

        public AsyncFuncCompletedEventArgs(T result, Exception error)
        {
            Result = result;
            Error = error;
        }
    }

    /// <summary>
    /// Runs the function off the UI thread and raises Completed on the thread that called
    /// InvokeAsync, with the result or the exception the function threw.
    /// </summary>
    public class AsyncFunc<T>
    {
        private readonly Func<T> func;

        public event EventHandler<AsyncFuncCompletedEventArgs<T>> Completed;

        public AsyncFunc(Func<T> func)
        {
            this.func = func;
        }

        public void InvokeAsync()
        {
            var kontekst = SynchronizationContext.Current ?? new SynchronizationContext();
            Task.Run(() =>
            {
                T wynik = default(T);
                Exception blad = null;
                try
                {
                    wynik = func();
                }
                catch (Exception ex)
                {
                    blad = ex;
                }
                kontekst.Post(_ => Completed?.Invoke(this, new AsyncFuncCompletedEventArgs<T>(wynik, blad)), null);
            });
        }
    }
}
