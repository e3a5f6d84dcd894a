// Stand-in for UniRx's ObservableWWW: a real HTTP GET (HttpClient) on a background task, answered on the main thread.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's WWWErrorException, which is built from the failed request and carries its
    /// status code and response text, this one holds only a message and an inner exception.
    /// </summary>
    public class WWWErrorException : Exception
    {
        public WWWErrorException(string message, Exception inner = null) : base(message, inner) { }
    }

    public static class ObservableWWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static IObservable<string> Get(string url)
        {
            return new AnonymousObservable<string>(observer =>
            {
                var cts = new CancellationTokenSource();
                RxRunner.Post(() => { });
                Task.Run(async () =>
                {
                    try
                    {
                        using (var response = await client.GetAsync(url, cts.Token))
                        {
                            var text = await response.Content.ReadAsStringAsync();
                            if (!response.IsSuccessStatusCode)
                                throw new WWWErrorException("HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase + " for " + url);
                            RxRunner.Enqueue(() =>
                            {
                                if (cts.IsCancellationRequested) return;
                                observer.OnNext(text);
                                observer.OnCompleted();
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        var error = e is WWWErrorException ? e : new WWWErrorException("GET " + url + " failed: " + e.Message, e);
                        RxRunner.Enqueue(() =>
                        {
                            if (!cts.IsCancellationRequested) observer.OnError(error);
                        });
                    }
                });
                return new ActionDisposable(cts.Cancel);
            });
        }
    }
}
