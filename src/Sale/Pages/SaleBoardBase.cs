/*
 * Sale board page that keeps its data fresh. On start it registers with a JavaScript helper for
 * document visibility changes, initializes the view model and starts a one-minute timer. Both the
 * timer and a visibility change go through TryRefreshModel, which reloads only when the page is
 * idle and the document is visible. DisposeAsync stops the timer and unregisters on the JavaScript
 * side with the ID returned at subscription.
 */
using AvalancheX.Client.Components;
using AvalancheX.Threading;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages
{
    public class SaleBoardBase : FormBase<SaleBoardViewModel>, IAsyncDisposable
    {
        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        private DotNetObjectReference<SaleBoardBase> _objectReference;
        private int _objectReferenceID;
        private System.Timers.Timer _timer;

        protected override async Task OnInitializedAsync()
        {
            _objectReference = DotNetObjectReference.Create<SaleBoardBase>(this);

            // The returned ID is kept because DisposeAsync needs it to unsubscribe.
            _objectReferenceID = await JsRuntime.InvokeAsync<int>("tyreservice.subscribeDocumentVisibilityChange", _objectReference);

            await ViewModel.InitializeAsync();

            InitTimer();

            await base.OnInitializedAsync();
        }

        private void InitTimer()
        {
            // The interval is one minute, i.e. 60000 ms.
            _timer = new System.Timers.Timer(TimeSpan.FromMinutes(1).TotalMilliseconds);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }

        /// <summary>
        /// The timer is stopped until the refresh finishes, so slow refreshes never overlap.
        /// TryRefreshModel restarts it on every path, and a check that fails (the page torn down,
        /// the browser away) restarts it here.
        /// </summary>
        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _timer.Stop();

            var refresh = TryRefreshModel();
            refresh.HandleException();
            // This restart runs only if the check faulted or was cancelled, because a completed
            // check restarts the timer itself. The null check covers a timer disposed in the
            // meantime.
            refresh.ContinueWith(_ => _timer?.Start(), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion, Async.SynchronizationContextTaskScheduler);
        }

        [JSInvokable]
        public void Document_VisibilityChanged()
        {
            // A visibility change refreshes at once, e.g. when the tab is shown again. Calling
            // Start on a timer that is already running leaves it running.
            TryRefreshModel().HandleException();
        }

        private async Task TryRefreshModel()
        {
            // The busy check comes first, so no interop call is made while busy; the refresh is
            // also skipped when the helper reports the document hidden.
            if (!BusyHandler.IsBusy && !await JsRuntime.InvokeAsync<bool>("tyreservice.isDocumentHidden"))
            {
                // The reload is not awaited, so the method returns once it starts. The
                // continuation on the UI context then restarts the timer and redraws, whether the
                // reload succeeded or failed.
                ViewModel.RefreshModelAsync().
                    ContinueWith((t) =>
                    {
                        _timer?.Start();
                        StateHasChanged();
                    }, Async.SynchronizationContextTaskScheduler).HandleException();
            }
            else
                _timer?.Start();
        }

        public async ValueTask DisposeAsync()
        {
            // The timer is disposed and set to null first, so continuations that run later find
            // null and do not restart it.
            _timer?.Dispose();
            _timer = null;

            if (_objectReference != null)
            {
                try
                {
                    await JsRuntime.InvokeVoidAsync("tyreservice.unsubscribeDocumentVisibilityChange", _objectReferenceID);
                }
                finally
                {
                    // The finally block frees the .NET reference even when the JavaScript call
                    // throws.
                    _objectReference.Dispose();
                }
            }
        }
    }
}
